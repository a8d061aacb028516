using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the scene as the example builds it, with prefs of its own, presses buttons by their words,
// runs frames and reads the screen's objects and the saved prefs. No exception may reach the engine.
public abstract class Game : IDisposable
{
    protected readonly StringWriter output = new StringWriter();

    protected Game()
    {
        PlayerPrefs.path = Path.GetTempFileName();
        AdStandIns.NoFill = false;
        Console.SetOut(output);
    }

    public void Dispose() => Assert.Equal(0, Engine.errors);

    protected static GameManager Manager => GameManager.Instance;
    protected static GameObject Pizza => GameManager.Instance.PizzaPreb;
    protected static string Message => UI_Manager.instance.gameover_text.text;
    protected static string KnivesLeft => Spawner.instance.throwleftText.text;
    protected static string Cash => ShopControlScript.instance.cashText.text;

    protected static void Start(int level, bool deletePrefs = false, int loadLevel = -1)
    {
        PlayerPrefs.SetInt("level", level);
        Scene.Start(deletePrefs, loadLevel);
        Engine.Run(1);
    }

    // Stops the pizza with that place of its rim (0-7, 45 degrees apart) at the bottom, where knives fly in.
    protected static void Aim(int place)
    {
        Pizza.GetComponent<Rotator>().enabled = false;
        Pizza.transform.rotation = Quaternion.Euler(0, 0, 270 - 45 * place);
    }

    protected static void Press(string word, float seconds = 1)
    {
        Assert.Null(Scene.Press(word));
        Engine.Run(seconds);
    }

    protected static void Fire(int place, float seconds = 1)
    {
        Aim(place);
        Press("fire", seconds);
    }

    protected static int Count(string tag) => Enumerable.Range(0, Pizza.transform.childCount).Count(i => Pizza.transform.GetChild(i).tag == tag);
}
