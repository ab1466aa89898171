using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the player's scene in a new data folder and presses, taps and waits as the player does.</summary>
static class Play
{
    static string data;

    /// <summary>A first start with the sample chapters; prefs are set before the first frame, as an earlier start left them.</summary>
    public static string Start(string language = "en", Action prefs = null)
    {
        data = Path.Combine(Path.GetTempPath(), "story-tests", Guid.NewGuid().ToString("N"));
        string samples = Path.Combine(AppContext.BaseDirectory, "data");
        foreach (var file in Directory.GetFiles(samples, "*.txt", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(data, Path.GetRelativePath(samples, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        return Load(language, prefs);
    }

    /// <summary>Quits the game and starts it again in the same data folder.</summary>
    public static string Restart(string language = "en", Action prefs = null)
    {
        Application.Quit();
        return Load(language, prefs);
    }

    static string Load(string language, Action prefs)
    {
        Scene.Load(data, language);
        prefs?.Invoke();
        Engine.Step(Player.FrameTime);
        return Player.Report();
    }

    /// <summary>Runs the commands, then returns the screen report.</summary>
    public static string Do(params string[] commands)
    {
        foreach (var command in commands) Player.Run(command);
        return Player.Report();
    }

    /// <summary>Prefs of an earlier start daysAgo on day of the streak, so that no daily panel opens on a same-day start.</summary>
    public static Action LastPlayed(int daysAgo, int day = 1)
    {
        return () =>
        {
            PlayerPrefs.SetString("LastPlayDate", Convert.ToString(DateTime.Now.AddDays(-daysAgo), System.Globalization.CultureInfo.InvariantCulture));
            PlayerPrefs.SetInt("redniDan", day);
        };
    }

    public static int Hearts { get { return PlayerPrefs.GetInt("NoOfHearts", 8); } }

    public static MainMenuScript Menu { get { return MainMenuScript.Instance; } }

    /// <summary>The passage on screen.</summary>
    public static PassagScript Passage
    {
        get { return Engine.Objects().Select(go => go.GetComponent<PassagScript>()).Single(p => p != null && p.gameObject.activeInHierarchy); }
    }

    public static GameObject Named(string name) { return Engine.Objects().First(go => go.name == name); }

    /// <summary>Imports chapter 1 and starts it: the scene change is done and the first line typed out.</summary>
    public static string StartChapter1() { return Do("JsonParserScript.ImportChapter1", "ChapterControl.StartChapter 0", "wait 4.5"); }
}
