// Starts the game: builds its scene (Scene.cs) and plays it from typed lines, one second of frames after each.
// Arguments: --deletePrefs (GameManager.deletePrefs), --load N (IsLoadlevel with LoadLevelNumber N).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

int load = Array.IndexOf(args, "--load");
Scene.Start(args.Contains("--deletePrefs"), load >= 0 ? int.Parse(args[load + 1]) : -1);
Console.WriteLine("buttons: " + string.Join(" ", Scene.Words) + "; also: wait S, tap X Y, click NAME, quit");
Engine.Run(1);
Console.WriteLine(Scene.Screen());
for (string line; (line = Console.ReadLine()) != null;)
{
    string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    float seconds = 1;
    if (word.Length == 0) continue;
    if (word[0] == "quit") break;
    if (word[0] == "wait") seconds = float.Parse(word[1], CultureInfo.InvariantCulture);
    else if (word[0] == "tap") Engine.Tap(new Vector2(float.Parse(word[1], CultureInfo.InvariantCulture), float.Parse(word[2], CultureInfo.InvariantCulture)));
    else if (word[0] == "click")
    {
        if (!Engine.Click(word[1])) Console.WriteLine(word[1] + " is not on screen");
    }
    else if (Scene.Press(word[0]) is string answer) Console.WriteLine(answer);
    Engine.Run(seconds);
    Console.WriteLine(Scene.Screen());
}
