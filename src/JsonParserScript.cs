/*
 * Loads one chapter's JSON story file from the device's persistent data folder, parses it with
 * LitJson and builds the chapter as Unity objects: one chapter parent plus one passage prefab per
 * passage entry. Each ImportChapterN method sets the static chapterName and starts the _GetText
 * coroutine, which waits for the file request and then calls ParseData. ParseData sets the static
 * isArabic flag, creates the parent and hands off to GetPassages, which fills each PassagScript
 * from the passage's tags, text, speaker, emotion and links. Only after all passages exist does it
 * call Init on each, hide them all and record the START passage on the chapter. The static fields
 * _data, chapterName and isArabic are overwritten by every import.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ArabicSupport;
using LitJson;
using UnityEngine;

public class JsonParserScript : MonoBehaviour
{
    /// <summary>
    /// Latest parsed JSON document; GetPassages reads only from this, so ParseData must have set it
    /// first.
    /// </summary>
    private static JsonData _data;

    public GameObject passageParent;
    public GameObject passagePrefab;

    /// <summary>
    /// Used twice: as the prefix of chapterName and, lower-cased, as the subfolder the chapter
    /// files are read from.
    /// </summary>
    public string chaptersToImport; //moved to chapter parent manually

    /// <summary>
    /// Set again on every parse from chapterName, so it reflects the most recently imported
    /// chapter.
    /// </summary>
    public static bool isArabic;

    /// <summary>
    /// The request whose text ParseData reads, so ParseData is only meaningful once this request
    /// has finished without error.
    /// </summary>
    private WWW www;
    public static string chapterName;
    private GameObject parent;

    

    

    /// <summary>
    /// All ImportChapterN methods differ only in the number; e.g. chaptersToImport "ar" gives
    /// chapterName "arChapter1" and reads "CHAPTER1.txt" from the "ar" subfolder.
    /// </summary>
    public void ImportChapter1()
    {
        chapterName = chaptersToImport + "Chapter1";
        StartCoroutine(_GetText("CHAPTER1.txt"));
    }

    public void ImportChapter2()
    {
        chapterName = chaptersToImport + "Chapter2";
        StartCoroutine(_GetText("CHAPTER2.txt"));
    }

    public void ImportChapter3()
    {
        chapterName = chaptersToImport + "Chapter3";
        StartCoroutine(_GetText("CHAPTER3.txt"));
    }

    public void ImportChapter4()
    {
        chapterName = chaptersToImport + "Chapter4";
        StartCoroutine(_GetText("CHAPTER4.txt"));
    }

    public void ImportChapter5()
    {
        chapterName = chaptersToImport + "Chapter5";
        StartCoroutine(_GetText("CHAPTER5.txt"));
    }

    public void ImportChapter6()
    {
        chapterName = chaptersToImport + "Chapter6";
        StartCoroutine(_GetText("CHAPTER6.txt"));
    }

    public void ImportChapter7()
    {
        chapterName = chaptersToImport + "Chapter7";
        StartCoroutine(_GetText("CHAPTER7.txt"));
    }

    public void ImportChapter8()
    {
        chapterName = chaptersToImport + "Chapter8";
        StartCoroutine(_GetText("CHAPTER8.txt"));
    }

    public void ImportChapter9()
    {
        chapterName = chaptersToImport + "Chapter9";
        StartCoroutine(_GetText("CHAPTER9.txt"));
    }

    public void ImportChapter10()
    {
        chapterName = chaptersToImport + "Chapter10";
        StartCoroutine(_GetText("CHAPTER10.txt"));
    }

    private IEnumerator _GetText(string fileName)
    {
        // The file is read from the device's persistent data folder, under a lower-cased subfolder
        // named after chaptersToImport. The previous import's request is released first.
        if (www != null)
        {
            www.Dispose();
        }
        // E.g. chaptersToImport "EN" and "CHAPTER3.txt" give a URL ending in "/en/CHAPTER3.txt".
        www = new WWW("file:///" + Application.persistentDataPath + "/" + chaptersToImport.ToLower() + "/" + fileName);
        Debug.Log(www.url);
        
        yield return www; // wait until the download is done //---------------
        // On an error the coroutine logs and stops, so no chapter parent or passages are created.
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.text);
        }
        else
        {
            Debug.Log(www.error);
            yield break;
        }

        ParseData();
    }

    public void ParseData()
    {
        // The text is encoded to UTF-8, those bytes converted to UTF-16 and decoded again; the
        // resulting string is what JsonMapper parses.
        var fileContentBytes = Encoding.UTF8.GetBytes(www.text);

        var convertedBytes = Encoding.Convert(
            Encoding.UTF8,
            Encoding.Unicode,
            fileContentBytes);

        var convertedString = Encoding.Unicode.GetString(convertedBytes);
        isArabic = false;
        // Arabic handling is chosen only by an "ar" prefix on chapterName, e.g. "arChapter2".
        if (chapterName.StartsWith("ar"))//if its an arabic language 
        {
            isArabic = true;
        }

        _data = JsonMapper.ToObject(convertedString);
        // The parent must exist before GetPassages, because every passage is parented to it; the
        // prefab needs a Canvas and a ChapterScript component.
        parent = Instantiate(passageParent);

        parent.GetComponent<Canvas>().worldCamera = Camera.main;
        parent.name = chapterName; //parent was passage parent then parent named after chapter
        GetPassages();
    }

    private void GetPassages()
    {
        // These lists are filled in step with allPassges, so index i in each refers to the same
        // passage when Init runs.
        var allPassges = new List<PassagScript>();
        var thinkingScene = new List<bool>();
        var smsScenes = new List<bool>();
        var callScene = new List<bool>();
        var type = new List<string>();
        
        var incallType = string.Empty;


        // The JSON must have a "passages" array; indexing throws otherwise.
        for (var i = 0; i < _data["passages"].Count; i++)
        {
            //instantiate phone game object
            var g = Instantiate(passagePrefab);

            var myPassage = g.GetComponent<PassagScript>();

            var pid = _data["passages"][i]["pid"].ToString();
            var pName = _data["passages"][i]["name"].ToString();
            myPassage.myName = pName; //myName is what we use to reference a node from a different node
            //change added passages that are end of chapters so that they can be hidden when room is changed

            if (pName.ToUpper() == "CHAPTEREND")
            {
                // Passages named CHAPTEREND in any letter case get the "Finish" tag.
                g.tag = "Finish";
            }

            g.name = pid;
            g.transform.SetParent(parent.transform);//passages are children to the chapter parent
            // Resetting scale, offsets and position makes each passage fill its chapter parent.
            g.GetComponent<RectTransform>().localScale = Vector3.one;
            g.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            g.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            g.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero; //all relative to the chapter parent

            //tags!

            var smsScene = false;
            var callscene = false;
            var thinkingscene = false;
            // Reset per passage, so a call type never carries over from the previous passage.
            incallType = string.Empty;
            // A missing "tags" entry or a failure inside the loop is swallowed; flags set before
            // the failure stay set and the passage is still added.
            try
            {
                var tags = _data["passages"][i]["tags"];
                for (var tagi = 0; tagi < tags.Count; tagi++)
                {
                    if (tags[tagi].ToString().ToUpper() == "SMS")
                    {
                        smsScene = true;
                    }

                    if (tags[tagi].ToString().ToUpper() == "CALL")
                    {
                        callscene = true;
                    }

                    if (tags[tagi].ToString().ToUpper() == "THINKING")
                    {
                        thinkingscene = true;
                    }

                    if (tags[tagi].ToString().ToUpper() == "CHANGEROOM")
                    {
                        myPassage.isChangeRoom = true;
                    }

                    if (tags[tagi].ToString().ToUpper() == "DEFAULTCLOTHES")
                    {
                        myPassage.resetClothes = true;
                    }

                    if (tags[tagi].ToString().ToUpper() == "MASK")
                    {
                        myPassage.mask = true;
                    }

                    if (tags[tagi].ToString().ToUpper() == "DRESSOFF")
                    {
                        myPassage.resetMask = true;
                    }

                    // If several call-type tags are present the last one wins, e.g. INCOMING then
                    // KNOCKING gives "KNOCKING".
                    if (tags[tagi].ToString().ToUpper() == "INCOMING")
                    {
                        incallType = "INCOMING";
                    }

                    if (tags[tagi].ToString().ToUpper() == "OUTGOING")
                    {
                        incallType = "OUTGOING";
                    }

                    if (tags[tagi].ToString().ToUpper() == "SCHOOLRINGING")
                    {
                        incallType = "SCHOOLRINGING";
                    }

                    if (tags[tagi].ToString().ToUpper() == "KNOCKING")
                    {
                        incallType = "KNOCKING";
                    }

                    if (tags[tagi].ToString().ToUpper() == "CHANGE")
                    {
                        // The first line of the text lists the items, separated by '-': "- Hat -
                        // coat\nrest" gives HAT and COAT. With no newline, Remove(-1) throws, the
                        // catch skips the remaining tags, and isChangeScene stays false.
                        var toActivate = _data["passages"][i]["text"].ToString();
                        var firstNewline = toActivate.IndexOf("\n");
                        toActivate = toActivate.Remove(firstNewline);
                        toActivate = toActivate.Trim();
                        myPassage.itemsToActivate = toActivate.Split(new[] {'-'}, System.StringSplitOptions.RemoveEmptyEntries);
                        for (var j = 0; j < myPassage.itemsToActivate.Length; j++)
                        {
                            myPassage.itemsToActivate[j] = myPassage.itemsToActivate[j].Trim().ToUpper();
                        }

                        myPassage.isChangeScene = true;
                    }
                }
            }
            catch (System.Exception)
            {
            }


            // Added for every passage, even when tag parsing failed, so the indexes stay aligned.
            smsScenes.Add(smsScene);
            callScene.Add(callscene);

            thinkingScene.Add(thinkingscene);
            type.Add(incallType);

            //get text and emotion

            try
            {
                var text = _data["passages"][i]["text"].ToString();

                // Twine-style link markup is cut off; e.g. "Tom: (happy) Hi\n[[Next]]" becomes
                // "Tom: (happy) Hi". The final linkIndex also decides below whether an emotion is
                // parsed.
                var linkIndex = text.IndexOf("[[");
                if (linkIndex > 0)
                {
                    text = text.Remove(linkIndex);
                }
                else
                {
                    linkIndex = text.IndexOf("\n[[");
                    if (linkIndex > 0)
                    {
                        text = text.Remove(linkIndex);
                    }
                }

                text = text.Trim();

                // A colon after the start marks a speaker: "Tom: (happy) Hi" gives charName "Tom"
                // and text "(happy) Hi". "Mom" and "Helena" are renamed to "Mum" and "Helen".
                var charIndex = text.IndexOf(":");

                if (charIndex > 0)
                {
                    myPassage.charName = text.Substring(0, charIndex).Trim();

                    text = text.Remove(0, charIndex + 1).Trim();
                    if(myPassage.charName == "Mom")
                    {
                        myPassage.charName = "Mum";
                    }
                    if (myPassage.charName == "Helena")
                    { 
                        myPassage.charName = "Helen";
                    }
                }

                var parenthesesIndex = text.IndexOf("(");
                // When there is no "(", the search for ")" starts at index 0.
                var endParenthesesIndex = text.IndexOf(")", parenthesesIndex + 1);

                // An emotion is only read when link markup was found after the start of the text;
                // otherwise the whole text is kept and emotion is not set here.
                if (linkIndex > 0)
                {
                    // An opening parenthesis with no closing one after it is no emotion.
                    if (parenthesesIndex < 0 || endParenthesesIndex < 0)
                    {
                        myPassage.emotion = "NORMAL";
                        if (isArabic)
                        {
                            myPassage.text = ArabicFixer.Fix(text, true);
                        }
                        else
                        {
                            myPassage.text = text;
                        }
                    }
                    else
                    {
                        // E.g. "(happy) Hi" gives emotion "HAPPY" and text "Hi"; only the first
                        // parenthesised part is removed.
                        var emotion = text.Substring(parenthesesIndex + 1, endParenthesesIndex - parenthesesIndex - 1)
                            .Trim();
                        myPassage.emotion = emotion.ToUpper();
                        if (isArabic)
                        {
                            myPassage.text = ArabicFixer.Fix(
                                text.Remove(parenthesesIndex, endParenthesesIndex - parenthesesIndex + 1).Trim());
                        }
                        else
                        {
                            myPassage.text = text.Remove(parenthesesIndex, endParenthesesIndex - parenthesesIndex + 1)
                                .Trim();
                        }
                    }
                }
                else if (isArabic)
                {
                    myPassage.text = ArabicFixer.Fix(text.Trim(), true);
                }
                else
                {
                    myPassage.text = text.Trim();
                }

                //get links
                var links = _data["passages"][i]["links"];
                // With no link entries, links is left as it was on the prefab.
                if (links.Count > 0)
                {
                    myPassage.links = new string[links.Count];
                    for (var j = 0; j < links.Count; j++)
                    {
                        // Only the part after the first "|" is kept, e.g. "Go|12" gives "12"; a
                        // "|" at index 0 keeps the whole value.
                        text = links[j]["pid"].ToString();
                        linkIndex = text.IndexOf("|");
                        if (linkIndex > 0)
                        {
                            myPassage.links[j] = text.Substring(linkIndex + 1, text.Length - 1 - linkIndex);
                        }
                        else
                        {
                            myPassage.links[j] = text;
                        }
                    }
                }
            }
            catch
            {
            }


            // Reached even after a swallowed failure, so a passage may be added with only some
            // fields filled.
            allPassges.Add(myPassage);
        }

        // Init runs only after every passage object exists, in the same order as the flag lists.
        for (var i = 0; i < allPassges.Count; i++)
        {
            
            allPassges[i].Init(smsScenes[i], callScene[i], thinkingScene[i], type[i]);
            
            
        }

        // Every passage starts hidden; the one named START in any case becomes the chapter's first
        // passage, and if several match, the last one wins.
        for (var i = 0; i < allPassges.Count; i++)
        {
            allPassges[i].gameObject.SetActive(false);
            if (allPassges[i].myName.ToUpper() == "START")
            {
                parent.GetComponent<ChapterScript>().firstPassage = allPassges[i].gameObject;
            }
        }
    }

    /// <summary>
    /// Runs ArabicFixer.Fix with false over the five names on the first RefScript found; nothing in
    /// this class calls it.
    /// </summary>
    public void FixNames()
    {
        var r = FindObjectOfType<RefScript>();
        r.arabicNames.Tommy = ArabicFixer.Fix(r.arabicNames.Tommy, false);
        r.arabicNames.Inna = ArabicFixer.Fix(r.arabicNames.Inna, false);
        r.arabicNames.Bob = ArabicFixer.Fix(r.arabicNames.Bob, false);
        r.arabicNames.Lily = ArabicFixer.Fix(r.arabicNames.Lily, false);
        r.arabicNames.Professor = ArabicFixer.Fix(r.arabicNames.Professor, false);
    }
}
