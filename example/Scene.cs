// The host's part, which Unity's editor and player would do: the scene with its prefabs and inspector values,
// the buttons' onClick wiring and what the screen shows. It creates the game's own classes and decides nothing
// of the game. No scene file is written; art is blank (a Sprite or AudioClip with a name).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every lambda in buttons reads the managers' instance fields at the moment of the press, not at
/// build time, so it always reaches the objects of whichever scene Build last created.
/// </summary>
public static class Scene
{
    const float PizzaY = 1.5f, Rim = 1.5f;
    /// <summary>
    /// The objects that Screen() names under "on screen" while they are active in the hierarchy;
    /// Shown fills it, and Build clears it first because Build runs again each time scene 0 is
    /// loaded.
    /// </summary>
    static readonly List<GameObject> screen = new List<GameObject>();

    // A word for each button: the object that must be on screen, and what its onClick calls.
    static readonly Dictionary<string, (Func<GameObject> on, Action click)> buttons = new Dictionary<string, (Func<GameObject>, Action)>
    {
        // The first function names the object that must be active for the word to work; for
        // "closecash" it is the cash popup when that is open, otherwise the WatchVideoPanel, since
        // CloseBtn closes both.
        ["fire"] = (() => UI_Manager.instance.FireBtn, () => Spawner.instance.Firebtn()),
        ["continue"] = (() => UI_Manager.instance.ContinuePanal, () => GameManager.Instance.watchvideopanal()),
        ["nothanks"] = (() => UI_Manager.instance.ContinuePanal, () => Spawner.instance.Skipbtn()),
        ["watch"] = (() => GameManager.Instance.rewardedvideopanal, () => { GameManager.Instance.CrossWatchVideo(); GameManager.Instance.WatchVideo(); }),
        ["closevideo"] = (() => GameManager.Instance.rewardedvideopanal, () => GameManager.Instance.CrossWatchVideo()),
        ["tryagain"] = (() => GameManager.Instance.GameOver_UI, () => GameManager.Instance.TryAgainBtn()),
        ["skiplevel"] = (() => GameManager.Instance.GameOver_UI, () => GameManager.Instance.Skiplevel()),
        ["closeskip"] = (() => GameManager.Instance.videoOnnextlevel, () => GameManager.Instance.CrossVideoSkiplevel()),
        ["plus"] = (() => UI_Manager.instance.PlusSign, () => UI_Manager.instance.PlusSignBtn()),
        ["getcash"] = (() => UI_Manager.instance.videoPopupPanal, () => UI_Manager.instance.GetCashBtn()),
        ["closecash"] = (() => UI_Manager.instance.videoPopupPanal.activeSelf ? UI_Manager.instance.videoPopupPanal : UI_Manager.instance.WatchVideoPanel, () => UI_Manager.instance.CloseBtn()),
        ["shopcash"] = (() => UI_Manager.instance.ShopBtn, () => ShopControlScript.instance.WatchVideoBtn()),
        ["freecash"] = (() => ShopControlScript.instance.PopupWatchVideo, () => ShopControlScript.instance.FreeCashBtn()),
        ["unlock"] = (() => ShopControlScript.instance.Unlock_PopUp, () => ShopControlScript.instance.UnlockBtn()),
    };

    /// <summary>
    /// The button words Program prints at start; they are the keys of buttons.
    /// </summary>
    public static IEnumerable<string> Words => buttons.Keys;

    // Registers the scene as build index 0 and starts it; the arguments are GameManager's inspector values.
    public static void Start(bool deletePrefs = false, int loadLevel = -1)
    {
        // The closure keeps both arguments, so each later load of build index 0 rebuilds the scene
        // with the same inspector values.
        Engine.scenes[0] = () => Build(deletePrefs, loadLevel);
        // Play resets Time.timeScale and the error count, then builds the scene at once rather
        // than on the next frame.
        Engine.Play(0);
    }

    public static string Press(string word)
    {
        // An unknown word gives a message instead of throwing, and Program prints it.
        if (!buttons.TryGetValue(word, out var button)) return "unknown word " + word;
        GameObject on = button.on();
        // activeInHierarchy means a panel whose parent is hidden also counts as off; when the
        // object is null the message shows an empty name.
        if (on == null || !on.activeInHierarchy) return word + ": " + on?.name + " is not on screen";
        // Guard counts and prints an exception from the game's handler, so one failing button does
        // not end the input loop; null tells Program there is nothing to print.
        Engine.Guard(button.click);
        return null;
    }

    public static string Screen()
    {
        GameManager gm = GameManager.Instance;
        // Maps tags to the words shown; children with other tags, such as the rim points, are left
        // out of the list.
        var names = new Dictionary<string, string> { ["Projectile"] = "knife", ["Hurdle"] = "shield", ["spike trap"] = "spike", ["Apple"] = "tomato", ["iceblock"] = "ice block", ["Freeze"] = "ice ring" };
        // With no pizza, or a hidden one, the list reads "none"; otherwise each angle is atan2 in
        // degrees, plus 630, mod 360, minus 180. A child straight below the centre gives -90, then
        // 540, 180, 0. One to the right gives 0, 630, 270, 90; one on top gives -180. Adding 630
        // keeps the dividend positive, so results run from -180 to 179.
        Transform pizza = gm.PizzaPreb && gm.PizzaPreb.activeSelf ? gm.PizzaPreb.transform : null;
        // Each thing with its angle on the rim, 0 being the bottom where the knives fly in.
        string carries = pizza == null ? "none" : string.Join(", ", Enumerable.Range(0, pizza.childCount).Select(pizza.GetChild).Where(t => names.ContainsKey(t.tag))
            .Select(t => names[t.tag] + " " + ((int)Math.Round(Math.Atan2(t.position.y - pizza.position.y, t.position.x - pizza.position.x) * 180 / Math.PI + 630) % 360 - 180)));
        // An empty game-over text leaves that part out of the line.
        string message = UI_Manager.instance.gameover_text.text;
        // The cash figure is the text that ShopControlScript.Update copies from PlayerPrefs every
        // frame, and the freeze part appears only while the counter label is active.
        return $"level {gm.leveltext.text} | knives left {Spawner.instance.throwleftText.text} | cash {ShopControlScript.instance.cashText.text}"
            + (message == "" ? "" : $" | \"{message}\"")
            + (gm.timecounter.gameObject.activeInHierarchy ? " | freeze " + gm.timecounter.text : "")
            + $"\n  pizza: {carries} | on screen: {string.Join(", ", screen.Where(g => g.activeInHierarchy).Select(g => g.name))}";
    }

    /// <summary>
    /// Every scene object is made here; the position is set before the parent, and SetActive comes
    /// last.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged", bool active = true)
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.position = new Vector3(x, y);
        g.transform.SetParent(parent);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Panels start hidden unless asked otherwise, and each one is listed for Screen().
    /// </summary>
    static GameObject Shown(string name, bool active = false, Transform parent = null)
    {
        GameObject g = Obj(name, parent, active: active);
        screen.Add(g);
        return g;
    }

    static Text Label(string name, Transform parent = null, bool active = true) => Obj(name, parent, active: active).AddComponent<Text>();

    /// <summary>
    /// Puts an Animator on the component's object and hands back the same component, so a call can
    /// wrap a Label or a transform in place.
    /// </summary>
    static T Animated<T>(T c) where T : Component
    {
        c.gameObject.AddComponent<Animator>();
        return c;
    }

    /// <summary>
    /// Only radius and isTrigger are set; Engine measures every contact by radius alone, so these
    /// two values decide what touches what.
    /// </summary>
    static T Collider<T>(GameObject g, float radius, bool trigger = false) where T : Collider2D, new()
    {
        var c = g.AddComponent<T>();
        c.radius = radius;
        c.isTrigger = trigger;
        return c;
    }

    /// <summary>
    /// MakePrefab takes the new object out of the scene, so it appears only as clones.
    /// </summary>
    static GameObject Prefab(string name, string tag, float radius, bool trigger = false)
    {
        GameObject g = Obj(name, tag: tag);
        Collider<Collider2D>(g, radius, trigger);
        return Engine.MakePrefab(g);
    }

    // Eight places on the rim, 45 degrees apart: hurdles at 0, 3 and 6, targets at 1, 4 and 7; the slice pizza
    // also has its ice block at 2 and a hurdle of its own (Hurdles) at 5.
    static GameObject Pizza(string name, bool slice, GameObject shield)
    {
        // The pizza's centre is at (0, PizzaY), and its collider radius equals the distance of its
        // rim points.
        GameObject p = Obj(name, y: PizzaY, tag: "Rotator");
        var rotator = p.AddComponent<Rotator>();
        rotator.ClockwiseSpeed = new[] { 60f, 90f, 120f };
        rotator.AntiClockwiseSpeed = new[] { 80f, 110f };
        p.AddComponent<Animator>();
        Collider<Collider2D>(p, Rim);
        // Slot k sits at k times 45 degrees, counted from the right. Slot 0 is (1.5, 1.5), which
        // Screen reports as 90; slot 6 is (0, 0), the bottom, reported as 0; slot 2 is the top,
        // reported as -180.
        GameObject Point(int slot, string tag) => Obj(tag + slot, p.transform, Rim * (float)Math.Cos(slot * Math.PI / 4), PizzaY + Rim * (float)Math.Sin(slot * Math.PI / 4), tag);
        foreach (int slot in new[] { 0, 3, 6 }) Point(slot, "HurdlePoint");
        foreach (int slot in new[] { 1, 4, 7 }) Point(slot, "ObjPoint");
        if (slice)
        {
            Point(2, "freezepoint");
            var hurdles = p.AddComponent<Hurdles>();
            hurdles.hurdleObj = shield;
            // The slot-5 point is tagged Untagged, so Screen never lists it. It sits at about
            // (-1.06, 0.44).
            hurdles.ObjPoints = new[] { Point(5, "Untagged") };
        }
        // MakePrefab also takes every rim point out of the scene, since they are children.
        return Engine.MakePrefab(p);
    }

    static GameObject Knife(int skin)
    {
        // The Projectile tag is what Screen lists as "knife" while a knife is a child of the
        // pizza.
        GameObject k = Obj("Knife" + skin, tag: "Projectile");
        var projectile = k.AddComponent<Projectile>();
        projectile.rigidbody = k.AddComponent<Rigidbody2D>();
        // Engine drops only bodies whose constraints are None, so a knife with FreezeRotation
        // never falls until game code clears its constraints.
        projectile.rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
        Collider<PolygonCollider2D>(k, 0.15f);
        k.AddComponent<AudioSource>();
        projectile.ProjectileHitSound = new AudioClip { name = "hit" };
        projectile.ObjHitParticle = k.AddComponent<ParticleSystem>();
        projectile.PizzaHitParticle = k.AddComponent<ParticleSystem>();
        projectile.HurdleHitParticle = k.AddComponent<ParticleSystem>();
        // HitMark is an inactive child that is copied with every cloned knife.
        Obj("HitMark", k.transform, active: false);
        return Engine.MakePrefab(k);
    }

    /// <summary>
    /// For example, i = 0 is a knife-throw level with 1 shield and 4 knives. i = 1 is a tomato
    /// level with 1 spike, 1 tomato and 3 knives. i = 2 uses the slice pizza with 3 shields and 4
    /// knives. i = 5 uses the slice pizza with 2 spikes, 3 tomatoes and 5 knives. i = 10 has 2
    /// shields and 5 knives, because i / 10 % 4 moves the knife count from 4 up to 7 with each ten
    /// levels.
    /// </summary>
    static GameManager.Level Level(int i, GameObject[] pizza, GameObject[] pizzaSlice, GameObject shield, GameObject spike, GameObject tomato)
    {
        // Knife-throw levels with shields and tomato levels with spikes alternate; every third uses the slice pizza.
        var level = new GameManager.Level { checkKnifethrowlevel = i % 2 == 0, checkPizzaSlicelevel = i % 3 == 2, pizza = pizza, pizzaSlice = pizzaSlice, smileyObj = tomato };
        if (level.checkKnifethrowlevel)
        {
            level.hurdleObj = shield;
            level.No_of_hurdle = 1 + i % 3;
            level.No_of_throwKnife = 4 + i / 10 % 4;
        }
        else
        {
            level.hurdleObj = spike;
            level.No_of_hurdle = i % 3;
            level.No_of_obj = 1 + i / 2 % 3;
            level.No_of_throwKnife = level.No_of_obj + 2;
        }
        return level;
    }

    static void Build(bool deletePrefs, int loadLevel)
    {
        // The engine destroys the previous scene's objects before calling Build, so their entries
        // are dropped here.
        screen.Clear();
        Obj("Main Camera").AddComponent<CameraShake>();
        // These tags are the ones Screen shows as shield, spike and tomato. The tomato is a
        // trigger, so its contacts go to OnTriggerEnter2D rather than OnCollisionEnter2D.
        GameObject shield = Prefab("Shield", "Hurdle", 0.35f), spike = Prefab("Spike", "spike trap", 0.35f), tomato = Prefab("Tomato", "Apple", 0.3f, true);
        // All four pizzas share the one shield prefab.
        GameObject[] pizza = { Pizza("Pizza0", false, shield), Pizza("Pizza1", false, shield) };
        GameObject[] pizzaSlice = { Pizza("SlicePizza0", true, shield), Pizza("SlicePizza1", true, shield) };

        var gm = Obj("GameManager").AddComponent<GameManager>();
        gm.deletePrefs = deletePrefs;
        // With no --load, loadLevel -1 gives IsLoadlevel false and LoadLevelNumber 0; with --load
        // 7 they become true and 7.
        gm.IsLoadlevel = loadLevel >= 0;
        gm.LoadLevelNumber = Math.Max(loadLevel, 0);
        // One hundred levels, built by Level from their index.
        gm.levelNumber = Enumerable.Range(0, 100).Select(i => Level(i, pizza, pizzaSlice, shield, spike, tomato)).ToArray();
        gm.leveltext = Animated(Label("LevelText"));
        gm.GameOver_UI = Shown("GameOver_UI");
        gm.Smilyface = Shown("Smilyface");
        gm.rewardedvideopanal = Shown("rewardedvideopanal");
        gm.videoOnnextlevel = Shown("videoOnnextlevel");
        gm.CollectSlicesAnimation = Obj("CollectSlices");
        gm.DestructSlicesAnimation = Shown("DestructSlices");
        gm.startParticle = gm.gameObject.AddComponent<ParticleSystem>();
        gm.freezeobj = Prefab("IceBlock", "iceblock", 0.3f);
        gm.IceCircle = Prefab("IceCircle", "Freeze", 2f);
        gm.IceCircle.AddComponent<destroyfreeze>();
        // The freeze counter starts inactive, so Screen shows no freeze part until game code turns
        // it on.
        gm.timecounter = Label("FreezeCounter", active: false);
        gm.timecounter.gameObject.AddComponent<timecounter>();

        // The spawner sits 3 units below the bottom of the pizza rim, which is at y 0.
        GameObject s = Obj("Spawner", y: -3, tag: "Spawner");
        var spawner = s.AddComponent<Spawner>();
        s.AddComponent<Animator>();
        s.AddComponent<AudioSource>();
        // Three knife skins, 0 to 2; ShopControlScript.AutoUnlock walks skins 1 up to
        // ThrowablePrefab.Length - 1.
        spawner.ThrowablePrefab = Enumerable.Range(0, 3).Select(Knife).ToArray();
        spawner.BowSprite = Enumerable.Range(0, 3).Select(i => Shown("Bow" + i, true, s.transform)).ToArray();
        // The four slices are children of DestructSlices, so they show or hide with it.
        spawner.Slices = Enumerable.Range(0, 4).Select(i => Obj("Slice" + i, gm.DestructSlicesAnimation.transform)).ToArray();
        foreach (GameObject slice in spawner.Slices) slice.AddComponent<SpriteRenderer>();
        spawner.NewSlicesSprite = new[] { new Sprite { name = "Slices0" }, new Sprite { name = "Slices1" } };
        spawner.throwleftText = Label("ThrowsLeft");
        spawner.textImage = Animated(Label("TextImage")).gameObject;
        spawner.GameOverSoundPrefab = Obj("GameOverSound");
        spawner.WinGameSoundPrefab = Obj("WinGameSound");
        spawner.Boomparticle = s.AddComponent<ParticleSystem>();
        spawner.ThrowSound = new AudioClip { name = "throw" };
        spawner.AppleSliceSound = new AudioClip { name = "slice" };

        var ui = Obj("UI_Manager").AddComponent<UI_Manager>();
        ui.PlusSign = Shown("PlusSign", true);
        ui.ShopBtn = Animated(Shown("ShopBtn", true).transform).gameObject;
        ui.FireBtn = Shown("FireBtn", true);
        ui.menu = Animated(Obj("menu").transform).gameObject;
        ui.ContinuePanal = Shown("ContinuePanal");
        ui.videoPopupPanal = Shown("videoPopupPanal");
        ui.WatchVideoPanel = Shown("WatchVideoPanel");
        ui.gameover_text = Label("GameOverText");
        // The error label starts inactive inside its panel and is added to the screen list
        // directly, because Label does not register it. It is listed only while both the label and
        // its panel are active.
        ui.rewardedvideoError = Label("VideoError", ui.WatchVideoPanel.transform, false);
        screen.Add(ui.rewardedvideoError.gameObject);

        var shop = Obj("Shop").AddComponent<ShopControlScript>();
        shop.WatchVideoPanel = Shown("ShopWatchVideoPanel");
        // PopupWatchVideo starts active, so "freecash" works from the first frame.
        shop.PopupWatchVideo = Shown("PopupWatchVideo", true);
        shop.ErrorPopUp = Shown("ErrorPopUp");
        shop.AdLoading = Shown("AdLoading");
        shop.Unlock_PopUp = Shown("Unlock_PopUp");
        shop.cashText = Label("CashText");
        // Same arrangement as the UI error label: inactive, inside its panel, registered by hand
        // below.
        shop.rewardedvideoError = Label("ShopVideoError", shop.WatchVideoPanel.transform, false);
        screen.Add(shop.rewardedvideoError.gameObject);
        shop.CoinParticle = shop.gameObject.AddComponent<ParticleSystem>();
        shop.Coinsound = shop.gameObject.AddComponent<AudioSource>();

        Obj("Admob").AddComponent<GoogleMobileAdsDemoScript>();
        var onScreen = Obj("OnScreenButtons").AddComponent<OnScreenButtons>();
        // Blank GUIStyles take the place of the button textures.
        onScreen.HomeButtonTexture = new GUIStyle();
        onScreen.RestartButtonTexture = new GUIStyle();
        Obj("NewGame").AddComponent<NewGameScript2>();
    }
}
