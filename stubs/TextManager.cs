// Small replacement for TextManager, the localisation helper that MainMenuScript.OnEnable calls as
// TextManager.LoadLanguage("local_en"). No language resources exist here and no script reads a
// translated text, so there is nothing to load.
public class TextManager
{
    public static void LoadLanguage(string name)
    {
    }
}
