// Stand-in for the Unity engine's scripting API (UnityEngine): a plain replacement of the members that the
// game's scripts and the example call, not a rebuild of Unity. There is no renderer; every collider is a circle.
// The engine's own work (frame loop, contacts, coroutines, prefabs, scenes) is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        // As in Unity, a destroyed object compares equal to null and is false.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null ? b.destroyed : b is null && a.destroyed);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
        internal Object Copy() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Engine.Clone(original);
            Transform t = clone is GameObject g ? g.transform : (clone as Component).transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }
        // Takes effect at the end of the frame, or after t seconds of game time.
        public static void Destroy(Object obj, float t = 0f)
        {
            // Only a GameObject is queued; destroying a component does nothing in this stub, while
            // Unity removes that component.
            if (obj is GameObject g) Engine.destroyAt.Add((g, t));
        }
        public static T FindObjectOfType<T>() => Engine.Live().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, inScene;
        public string tag = "Untagged";
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Enter(this);
        }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            active = value;
            Engine.RefreshTree(this);
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, on, started;
        internal override void Cloned() => awoken = on = started = false;
        public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
    }

    // Children follow their parent's position and turn about z.
    public class Transform : Component
    {
        Vector3 local;
        float angle;
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Vector3 position
        {
            get => parent == null ? local : parent.position + Turn(local, parent.rotation.z);
            set => local = parent == null ? value : Turn(value - parent.position, -parent.rotation.z);
        }
        public Quaternion rotation
        {
            get => new Quaternion(parent == null ? angle : parent.rotation.z + angle);
            set => angle = parent == null ? value.z : value.z - parent.rotation.z;
        }
        // Keeps the world pose, as Unity's SetParent does by default.
        public void SetParent(Transform p)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = pos;
            rotation = rot;
        }
        internal void CopyPose(Transform from, Transform newParent)
        {
            local = from.local;
            angle = from.angle;
            parent = newParent;
            newParent?.children.Add(this);
        }
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only z is added to the local angle and x and y are ignored, where Unity's Rotate turns
        /// about all three axes.
        /// </summary>
        public void Rotate(float x, float y, float z) => angle += z;
        static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    // A turn about z is all a 2D game needs.
    public struct Quaternion
    {
        internal float z;
        internal Quaternion(float z) { this.z = z; }
        public Vector3 eulerAngles => new Vector3(0, 0, z);
        /// <summary>
        /// x and y are dropped here, unlike Unity, whose Euler keeps all three angles.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => new Quaternion(z);
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new Quaternion(a.z + (b.z - a.z) * Math.Clamp(t, 0f, 1f));
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    // Waits in game time: while Time.timeScale is 0 it does not run out.
    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Kept in a plain "key=value" file: KNIFE_PREFS names it (playerprefs.txt in the working folder by default).
    public static class PlayerPrefs
    {
        static string file = Environment.GetEnvironmentVariable("KNIFE_PREFS") ?? "playerprefs.txt";
        static Dictionary<string, int> prefs;
        public static string path { get => file; set { file = value; prefs = null; } }
        static Dictionary<string, int> Prefs => prefs ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();
        public static int GetInt(string key) => Prefs.TryGetValue(key, out int v) ? v : 0;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        /// <summary>
        /// Each SetInt and DeleteAll writes the file at once, while Unity writes prefs to disk only
        /// on PlayerPrefs.Save or when the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Prefs[key] = value; Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
        static void Save() => File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
    }

    public class HideInInspector : Attribute { }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal override void Cloned() => bools = new Dictionary<string, bool>(bools);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
        /// <summary>
        /// Plays nothing and leaves isPlaying unchanged; Unity plays the clip scaled by
        /// volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class SpriteRenderer : Component { public Sprite sprite; }

    public enum RigidbodyConstraints2D { None = 0, FreezeRotation = 4 }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        internal float fallSpeed;
        public RigidbodyConstraints2D constraints;
        public RigidbodyType2D bodyType;
        public Vector2 position { get => transform.position; set => transform.position = value; }
        public void MovePosition(Vector2 p) => Engine.Sweep(this, p);
    }

    // Every collider is a circle of this radius about its object's position.
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }
    public class PolygonCollider2D : Collider2D { }

    public class Collision2D
    {
        internal Collision2D(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
    }

    public class GUIStyle { }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
    }

    public static class GUI
    {
        // True in the OnGUI that follows a tap inside the rectangle.
        public static bool Button(Rect position, string text, GUIStyle style) => Engine.tap is Vector2 p && position.Contains(p);
    }

    public static class Application
    {
        public static int loadedLevel => Engine.level;
        public static void LoadLevel(int index) => Engine.Load(index);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }
}

namespace UnityEngine.SceneManagement
{
    // Only imported by the scripts; scenes load through Application.LoadLevel.
    public static class SceneManager { }
}
