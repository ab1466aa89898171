/*
 * Runs the game without a screen: it builds the scene from a data folder, steps one frame, prints
 * a text report, then reads commands from standard input one line at a time. Run turns each line
 * into injected input (tap, back, swipe) or a direct method call, then steps one or more frames of
 * FrameTime. Main then echoes the command and prints a fresh report. Press resolves a
 * "Target.Method" command through Targets, which prefers components of a named game type and
 * otherwise objects with that name, active ones first. Report reads only what is active in the
 * hierarchy, relying on the child layouts that Scene builds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part. Loads the scene, runs the player loop, takes a person's input
/// one command a line from standard input and prints what the screen shows after each.
/// </summary>
public static class Player
{
    /// <summary>
    /// Every step advances time by one sixtieth of a second, and wait converts seconds with it, so
    /// 0.5 gives 30 frames.
    /// </summary>
    public const float FrameTime = 1 / 60f;

    /// <summary>Arguments: the data folder (else data/ beside the player), and the chapter language en or ar.</summary>
    public static void Main(string[] args)
    {
        string data = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(AppContext.BaseDirectory, "data");
        Scene.Load(data, args.Length > 1 ? args[1] : "en");
        // One frame runs before the first report, so that report already shows the state after a
        // frame rather than straight after wiring.
        Engine.Step(FrameTime);
        Console.WriteLine(Report());
        string line;
        // The quit flag is checked before reading, so a script that quits ends the loop without
        // consuming another line; end of input and the quit command also stop it, and the quit
        // command is never echoed.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && Run(line))
        {
            Console.WriteLine("> " + line.Trim());
            Console.WriteLine(Report());
        }
        // In the stub this saves PlayerPrefs, so state is written however the loop ended.
        Application.Quit();
    }

    /// <summary>Runs one command and the frame after it (wait: the frames of that time); false on quit.</summary>
    public static bool Run(string line)
    {
        // There are at most two parts, the command and the rest, so "swipe ChapterMenu left" gives
        // the argument "ChapterMenu left".
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        string argument = words.Length > 1 ? words[1].Trim() : null;
        int frames = 1;
        if (command == "quit") return false;
        else if (command == "tap") Input.Tap(Screen.width / 2, Screen.height * 0.2f);
        else if (command == "back") Input.PressKey(KeyCode.Escape);
        else if (command == "wait" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
        else if (command == "swipe" && argument != null) Swipe(argument);
        else if (command.Contains('.')) Press(command, argument);
        else if (command != "") Console.Error.WriteLine("unknown command: " + line);
        // Input is set before these steps, so the first stepped frame sees the tap or key.
        for (int i = 0; i < frames; i++) Engine.Step(FrameTime);
        return true;
    }

    /// <summary>A button: the public method wired to it, on a component type's instance or an object named so.</summary>
    static void Press(string command, string argument)
    {
        // Splitting at the last dot lets the target itself hold dots, such as a namespaced type
        // name.
        int dot = command.LastIndexOf('.');
        string target = command.Substring(0, dot), method = command.Substring(dot + 1);
        var args = argument == null ? new object[0] : new object[] { argument };
        foreach (var candidate in Targets(target))
        {
            // A method matches by name, being non-static and parameter count only; the argument's
            // type is not checked, and the first candidate that has such a method is called.
            if (candidate.GetType().GetMethods().Any(m => m.Name == method && !m.IsStatic && m.GetParameters().Length == args.Length))
            {
                Engine.Call(candidate, method, args);
                return;
            }
        }
        Console.Error.WriteLine("no button " + command + (argument == null ? "" : " " + argument));
    }

    static IEnumerable<object> Targets(string target)
    {
        // PassagScript presses go to the current passage when there is one, not to the first
        // passage object found.
        if (target == "PassagScript" && ChapterScript.currentPassage != null) return new[] { ChapterScript.currentPassage };
        // OrderBy is stable, so active objects come first while each group keeps the order
        // Engine.Objects gives.
        var objects = Engine.Objects().OrderBy(go => go.activeInHierarchy ? 0 : 1).ToList();
        var type = typeof(MainMenuScript).Assembly.GetType(target);
        if (type != null) return objects.SelectMany(go => go.GetComponents(type));
        // When no game type has that name, objects with that name are searched, each object itself
        // before its components, so GameObject methods can be pressed too.
        return objects.Where(go => go.name == target).SelectMany(go => new object[] { go }.Concat(go.GetComponents(typeof(Component))));
    }

    static void Swipe(string argument)
    {
        var words = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var control = GameObject.Find(words[0]);
        if (control == null || words.Length < 2) { Console.Error.WriteLine("nothing to swipe: " + argument); return; }
        // This is a 200-pixel horizontal drag at height 500: on the 1080-wide screen, left goes
        // from 540 to 340 and right from 540 to 740.
        float start = Screen.width / 2, end = start + (words[1] == "left" ? -200 : 200);
        Engine.Call(control.GetComponent<IPointerDownHandler>(), "OnPointerDown", new PointerEventData { position = new Vector2(start, 500) });
        Engine.Call(control.GetComponent<IPointerUpHandler>(), "OnPointerUp", new PointerEventData { position = new Vector2(end, 500) });
    }

    /// <summary>What a person sees: only what is shown.</summary>
    public static string Report()
    {
        var menu = UnityEngine.Object.FindObjectOfType<MainMenuScript>();
        var lines = new List<string>();
        var device = Device.GameActivity.Current;
        // The first line holds the heart count, whether a banner ad shows, and the names of active
        // panels in the order of Scene.panels.
        lines.Add("hearts " + menu.heartsText.text + (device.bannerShown ? " | banner" : "") + " | "
            + string.Join(" ", Scene.panels.Where(p => p.activeInHierarchy).Select(p => p.name)));
        lines.AddRange(Engine.TakeReports().Select(r => "  * " + r));
        foreach (var ad in Engine.Objects().Where(go => go.activeInHierarchy && go.GetComponent<NativeADUnit>() != null))
        {
            var unit = ad.GetComponent<NativeADUnit>();
            lines.Add("  ad " + ad.name + ": " + unit.headlineContent.text + " [" + unit.callToActionContent.text + "] " + unit.nativeAdTexture.sprite?.name);
        }
        if (menu.DailyPanel.activeInHierarchy)
        {
            // Each day prints its number, then v when child 3 (Check in Scene's layout) is active,
            // and * when its image's red channel is exactly 1, for example "1v* 2 3".
            lines.Add("  daily reward: " + string.Join(" ", menu.dailyRewButtons.Select((d, i) =>
                (i + 1) + (d.transform.GetChild(3).gameObject.activeSelf ? "v" : "") + (d.GetComponent<Image>().color.r == 1 ? "*" : ""))));
        }
        foreach (var button in menu.chapterButtons.Where(b => b.gameObject.activeInHierarchy))
        {
            // Child indices follow Scene.BuildMenus: 2 is Lock, 4 the Timer label and 6 the Price
            // label, so reordering those children there changes this report.
            string state = button.transform.GetChild(2).gameObject.activeSelf ? "locked" : "open";
            if (button.transform.GetChild(4).gameObject.activeSelf) state += " " + Shown(button.transform.GetChild(4));
            if (button.transform.GetChild(6).gameObject.activeSelf) state += ", " + Shown(button.transform.GetChild(6)) + " hearts";
            lines.Add("  " + button.name + ": " + state);
        }
        if (menu.BuyChapterForHearts.activeInHierarchy)
            lines.Add("  buy for " + menu.chapterPrice.text + " hearts " + menu.buyChapterTimerDisplay.text);
        foreach (var passage in Engine.Objects().Select(go => go.GetComponent<PassagScript>()).Where(p => p != null && p.gameObject.activeInHierarchy))
        {
            lines.Add("  [" + passage.name + "] " + passage.charNameDisplay.text + ": " + passage.contentDisplay.text);
            if (passage.optionsHolder != null && passage.optionsHolder.activeInHierarchy)
                lines.Add("    options: " + string.Join(" | ", passage.options.Where(o => o.gameObject.activeSelf).Select(o => o.text)));
        }
        var refs = RefScript.Instance;
        var audio = AudioManager.Instance;
        // Only the music and passage-effect sources are listed, and only while they play.
        var sound = new[] { audio.musicAsrc, audio.passageAudioEffect }.Where(s => s.isPlaying).Select(s => s.clip.name);
        lines.Add("  scene: " + (refs.GetComponent<SpriteRenderer>().sprite?.name ?? "-") + " | sound: " + string.Join(", ", sound));
        foreach (var character in new[] { refs.innaChar, refs.tommyChar, refs.lilyChar, refs.bobChar, refs.professorChar }.Where(c => c.activeSelf))
        {
            var look = character.GetComponent<WardrobeChangeCharacter>();
            // Hats are listed as the children of hatParent, with (Clone) stripped from their
            // names.
            string wearing = look == null ? "" : " (" + look.mainMaterial.mainTexture?.name + ", " + look.mainEye.mainTexture?.name + ", "
                + string.Join(" ", Enumerable.Range(0, look.hatParent.transform.childCount).Select(i => look.hatParent.transform.GetChild(i).name.Replace("(Clone)", "")))
                + (look.maskObject != null && look.maskObject.activeSelf ? ", mask" : "") + ")";
            lines.Add("  " + character.name + " x=" + character.transform.position.x + wearing);
        }
        var room = GameControl.Instance == null ? null : GameControl.Instance.changeRoom;
        if (room != null && room.activeInHierarchy)
            lines.Add("  wardrobe: hat " + Shown(room.transform.Find("HatsLabel")) + ", eyes " + Shown(room.transform.Find("EyesLabel"))
                + ", dress " + Shown(room.transform.Find("DressesLabel")));
        return string.Join(Environment.NewLine, lines);
    }

    static string Shown(Transform label) { return label.GetComponent<Text>().text; }
}
