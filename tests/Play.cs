using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's host on a folder of its own, with fresh PlayerPrefs and a fixed random
/// seed, and types commands into it.
/// </summary>
public class Play
{
    public readonly string folder = Path.Combine(Path.GetTempPath(), "sailor-" + Guid.NewGuid());
    public Host host;

    public Play()
    {
        Restart();
    }

    /// <summary>A new start of the program on the same save folder.</summary>
    public void Restart()
    {
        UnityEngine.Random.InitState(7);
        host = new Host(folder);
    }

    /// <summary>Runs each line and returns what was printed.</summary>
    public string Do(params string[] lines)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (string line in lines)
            {
                host.Run(line);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>Loads a run, closes the tutorial and waits until the sailor starts.</summary>
    public void StartRun()
    {
        Do("load Start", "wait 0.1", "click closeTutorial", "wait 4.1");
    }

    /// <summary>Runs until the sailor reaches x.</summary>
    public void RunTo(float x)
    {
        while (Sailor.transform.position.x < x)
        {
            Do("wait 0.1");
        }
    }

    /// <summary>The position that `show` prints for a top-level object.</summary>
    public Vector2 Shown(string name)
    {
        Match shown = Regex.Match(Do("show"), "^" + name + @" \((.+), (.+)\)$", RegexOptions.Multiline);
        return new Vector2(float.Parse(shown.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(shown.Groups[2].Value, CultureInfo.InvariantCulture));
    }

    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    public static string Text(string name) => Get<Text>(name).text;
    public static GameObject Sailor => GameObject.Find("sailor");
    public static Player_controller Player => Get<Player_controller>("sailor");
    public static SuperSailorRunDatabase Info => Get<MainMenu_controller>("GameData").gameInfo;
    public static Achievement[] Missions => Get<AchievementManager>("AchievementManager").actualAchievement;
    public static string Scene => SceneManager.GetSceneAt(0).name;
}
