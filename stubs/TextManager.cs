// Small replacement for TextManager, the localisation helper that MainMenuScript.OnEnable calls as
// TextManager.LoadLanguage("local_en"). It loads the language's msgid/msgstr pairs from the
// resource "Languages/<name>"; this stand-in holds no resources, so the table stays empty.
using System.Collections.Generic;
using UnityEngine;

public class TextManager
{
    static readonly Dictionary<string, string> texts = new Dictionary<string, string>();

    public static void LoadLanguage(string name)
    {
        texts.Clear();
        var asset = Resources.Load("Languages/" + name, typeof(TextAsset)) as TextAsset;
        if (asset == null) return;
        string id = null;
        foreach (var line in asset.text.Split('\n'))
        {
            if (line.StartsWith("msgid ")) id = line.Substring(6).Trim().Trim('"');
            else if (line.StartsWith("msgstr ") && id != null) texts[id] = line.Substring(7).Trim().Trim('"');
        }
    }
}
