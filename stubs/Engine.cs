// Stand-in for the part of the Unity engine that no script can do for itself, for the host (the example) to
// drive: the frame loop that calls the behaviours' messages by name, coroutines, prefab cloning, destruction,
// circle contacts on a fixed step, scene loading by build index, and the player's taps and clicks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float step = 0.02f;
        // Build index -> the code that builds that scene.
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        // Exceptions thrown by the game's code, each logged and survived as Unity does.
        public static int errors;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static List<(GameObject g, float t)> destroyAt = new List<(GameObject, float)>();
        internal static int level;
        internal static Vector2? tap;
        static int? pending;
        static float fixedTime;
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static readonly List<Routine> routines = new List<Routine>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float wait;
        }

        // A fresh start of the player at this scene.
        public static void Play(int index)
        {
            Time.timeScale = 1f;
            errors = 0;
            pending = index;
            LoadPending();
        }

        public static void Run(float seconds)
        {
            // Each frame lasts exactly one step here, so Run(1) runs frames at t = 0.01, 0.03 …
            // 0.99, which is 50 frames, whereas Unity's frame length varies.
            for (float t = step / 2; t < seconds; t += step) Frame();
        }

        public static void Frame()
        {
            foreach (GameObject g in objects.ToList()) Refresh(g);
            fixedTime += step * Time.timeScale;
            while (fixedTime >= step)
            {
                fixedTime -= step;
                Time.deltaTime = step;
                Send("FixedUpdate");
                Physics();
            }
            Time.deltaTime = step * Time.timeScale;
            Send("Update");
            foreach (Routine r in routines.ToList())
            {
                // A coroutine is dropped as soon as its behaviour is off, including when only its
                // enabled flag is cleared. Unity keeps a coroutine running when its behaviour is
                // disabled and stops it only when the object is deactivated or the behaviour
                // destroyed.
                if (!r.owner.on) routines.Remove(r);
                else if ((r.wait -= Time.deltaTime) <= 0) Advance(r);
            }
            Send("OnGUI");
            tap = null;
            destroyAt = destroyAt.Select(d => (d.g, d.t - Time.deltaTime)).ToList();
            foreach (var d in destroyAt.Where(d => d.t <= 0).ToList()) DestroyNow(d.g);
            destroyAt.RemoveAll(d => d.t <= 0);
            LoadPending();
        }

        public static void Tap(Vector2 point) => tap = point;

        // OnMouseDown on the active object of that name; false when there is none.
        public static bool Click(string name)
        {
            GameObject g = GameObject.Find(name);
            if (g == null) return false;
            // The target is found by name alone, with no collider or pointer position involved,
            // whereas Unity sends OnMouseDown only to an object whose collider is under the
            // pointer.
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => b.on).ToList()) Call(b, "OnMouseDown");
            return true;
        }

        // Takes an object and its children out of the scene, to be instantiated.
        public static GameObject MakePrefab(GameObject g)
        {
            g.inScene = false;
            objects.Remove(g);
            foreach (Transform c in g.transform.children) MakePrefab(c.gameObject);
            return g;
        }

        public static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                errors++;
                Console.WriteLine("Exception: " + ((e as TargetInvocationException)?.InnerException ?? e));
            }
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.activeInHierarchy).ToList();

        static List<Collider2D> Colliders() => Live().SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        internal static void Enter(GameObject g)
        {
            g.inScene = true;
            objects.Add(g);
        }

        internal static void Load(int index)
        {
            if (scenes.ContainsKey(index)) pending = index;
            else Console.WriteLine($"Scene {index} couldn't be loaded: it is not in the build (scenes: {string.Join(", ", scenes.Keys)})");
        }

        static void LoadPending()
        {
            if (pending is not int index) return;
            pending = null;
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            objects.Clear();
            routines.Clear();
            destroyAt.Clear();
            contacts.Clear();
            level = index;
            scenes[index]();
        }

        // Awake and OnEnable when a behaviour comes on, OnDisable when it goes off.
        internal static void Refresh(GameObject g)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
            {
                bool on = b.enabled && g.inScene && !g.destroyed && g.activeInHierarchy;
                if (on && !b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                if (on != b.on)
                {
                    b.on = on;
                    Call(b, on ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal static void RefreshTree(GameObject g)
        {
            Refresh(g);
            foreach (Transform c in g.transform.children.ToList()) RefreshTree(c.gameObject);
        }

        static void DestroyNow(GameObject g)
        {
            if (g.destroyed) return;
            foreach (Transform c in g.transform.children.ToList()) DestroyNow(c.gameObject);
            g.destroyed = true;
            g.components.ForEach(c => c.destroyed = true);
            Refresh(g);
            objects.Remove(g);
            g.transform.SetParent(null);
        }

        // Copies the whole hierarchy and points the copies' references inside it at the copies.
        internal static T Clone<T>(T original) where T : Object
        {
            GameObject root = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(root, null, map);
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(c, Remap(f.GetValue(c), map));
            copy.name = root.name + "(Clone)";
            RefreshTree(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject g, Transform parent, Dictionary<Object, Object> map)
        {
            var c = new GameObject(g.name) { tag = g.tag, active = g.active };
            map[g] = c;
            map[g.transform] = c.transform;
            c.transform.CopyPose(g.transform, parent);
            foreach (Component k in g.components.Where(k => !(k is Transform)))
            {
                var clone = (Component)k.Copy();
                clone.Cloned();
                c.components.Add(clone);
                map[k] = clone;
            }
            foreach (Transform child in g.transform.children) Copy(child.gameObject, c.transform, map);
            return c;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (!(value is Object[] array)) return value;
            var copy = (Object[])array.Clone();
            for (int i = 0; i < copy.Length; i++)
                if (copy[i] is Object e && map.TryGetValue(e, out Object m)) copy[i] = m;
            return copy;
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner, routine = routine };
            routines.Add(r);
            Advance(r);
        }

        static void Advance(Routine r)
        {
            bool more = false;
            Guard(() => more = r.routine.MoveNext());
            if (more) r.wait = r.routine.Current is WaitForSeconds w ? w.seconds : 0f;
            else routines.Remove(r);
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour b in objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()))
            {
                if (b.on && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
                if (b.on) Call(b, message);
            }
        }

        static void Call(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) Guard(() => m.Invoke(b, m.GetParameters().Length == 0 ? null : args));
        }

        // Contacts of the colliders on Dynamic bodies, newest first, so that a thrown knife reacts before what it hits.
        // A released body (constraints None) that hangs on nothing falls away.
        static void Physics()
        {
            foreach (Rigidbody2D body in Live().SelectMany(g => g.components.OfType<Rigidbody2D>()))
                if (body.bodyType == RigidbodyType2D.Dynamic && body.constraints == RigidbodyConstraints2D.None && body.transform.parent == null)
                {
                    body.fallSpeed += 9.81f * step;
                    body.position = body.position + new Vector2(0, -body.fallSpeed * step);
                }
            List<Collider2D> colliders = Colliders();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in Enumerable.Reverse(colliders))
            {
                if (a.GetComponent<Rigidbody2D>()?.bodyType != RigidbodyType2D.Dynamic) continue;
                foreach (Collider2D b in colliders)
                {
                    // Every collider, a PolygonCollider2D included, counts as a circle of its
                    // radius, where Unity tests the real shapes.
                    if (a == b || touching.Contains((b, a)) || Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius) continue;
                    touching.Add((a, b));
                    if (contacts.Contains((a, b)) || contacts.Contains((b, a))) continue;
                    Touch(a, b);
                    Touch(b, a);
                }
            }
            contacts = touching;
        }

        // Moves a body in small steps and stops it where it first touches a solid collider that it did not
        // touch before, as a physics engine keeps a body out of solid colliders.
        internal static void Sweep(Rigidbody2D body, Vector2 target)
        {
            var self = body.GetComponent<Collider2D>();
            Vector3 from = body.position;
            bool Touches(Collider2D c) => c != self && !c.isTrigger && Vector3.Distance(body.position, c.transform.position) < self.radius + c.radius;
            List<Collider2D> solids = self == null || !self.enabled ? new List<Collider2D>() : Colliders();
            solids.RemoveAll(Touches);
            int n = (int)Math.Ceiling(Vector3.Distance(from, target) / 0.05f);
            for (int i = 1; i <= n && !solids.Any(Touches); i++) body.position = from + ((Vector3)target - from) * ((float)i / n);
        }

        static void Touch(Collider2D self, Collider2D other)
        {
            bool trigger = self.isTrigger || other.isTrigger;
            foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().Where(m => m.on).ToList())
                Call(m, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? other : new Collision2D(other.gameObject));
        }
    }
}
