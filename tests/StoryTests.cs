/*
 * Imports the first chapter from JSON passage data and plays it through the Play harness. Import
 * builds one child object per passage under enChapter1, filling PassagScript fields from the
 * passage text and tags. ChapterControl.StartChapter then runs the scene-change effect before the
 * first spoken passage. Timed waits, taps and option selections move ChapterScript.currentPassage
 * forward. Choices, wardrobe picks, mask state and progress are written to PlayerPrefs, so later
 * steps and restarts read them back.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Chapters imported from Twine JSON and played passage by passage.</summary>
public class StoryTests
{
    [Fact]
    public void ImportBuildsOnePassageEachWithSpeakerEmotionLinksTagsAndStart()
    {
        Play.Start(prefs: Play.LastPlayed(0));
        Play.Do("JsonParserScript.ImportChapter1", "wait 0.1");
        var chapter = GameObject.Find("enChapter1");
        Func<string, PassagScript> passage = pid => chapter.transform.Find(pid).GetComponent<PassagScript>();
        // Twelve passages are built and all start inactive. Passage 1 is firstPassage and carries
        // the scene-change flag with the items to activate.
        Assert.Equal(12, chapter.transform.childCount);
        Assert.All(Enumerable.Range(0, 12), i => Assert.False(chapter.transform.GetChild(i).gameObject.activeSelf));
        Assert.Same(passage("1").gameObject, chapter.GetComponent<ChapterScript>().firstPassage);
        Assert.True(passage("1").isChangeScene);
        Assert.Equal(new[] { "IROOM", "INNA", "TOMMY" }, passage("1").itemsToActivate);

        // Passage 2 carries the speaker, the bare line, the emotion and a single link. It has no
        // options holder, and the speaker's name takes the blue colour from RefScript.
        Assert.Equal("Tommy", passage("2").charName);
        Assert.Equal("Hi Inna! Ready for the big night?", passage("2").text);
        Assert.Equal("HAPPY", passage("2").emotion);
        Assert.Equal(new[] { "3" }, passage("2").links);
        Assert.Null(passage("2").optionsHolder);
        Assert.Equal(RefScript.Instance.blueColor, passage("2").charNameDisplay.color);
        Assert.Equal("EXCITED", passage("4").emotion);

        // Only the first two option slots are used. The third slot stays inactive because the
        // passage has two links.
        Assert.Equal(new[] { "Go to the party", "Stay home" }, passage("3").options.Take(2).Select(o => o.text));
        Assert.False(passage("3").options[2].gameObject.activeSelf);
        Assert.Equal("THINKING", passage("5").emotion);
        // The emotion picks the bubble sprite: THINKING gets the thinking bubble, and passage 6
        // gets the phone icon.
        Assert.Equal("purple thinking bubble", passage("5").GetComponent<Image>().sprite.name);
        Assert.Equal("Lily phone icon", passage("6").GetComponent<Image>().sprite.name);
        Assert.True(passage("7").isChangeRoom);
        Assert.True(passage("8").mask);
        Assert.True(passage("10").resetMask);
        Assert.Equal("Mum", passage("11").charName);
        Assert.Equal("Have fun, you two!", passage("11").text);

        // The last passage is tagged Finish, keeps its closing text, has no links and sets no
        // flags.
        var end = passage("12");
        Assert.Equal("Finish", end.tag);
        Assert.Equal("To be continued...", end.text);
        Assert.Empty(end.links);
        Assert.False(end.isChangeScene || end.isChangeRoom || end.mask || end.resetMask || end.resetClothes);
    }

    [Fact]
    public void LinesAreTypedOutWhileTheSpeakerTalksAndATapThenGoesOnToTheChoice()
    {
        Play.Start(prefs: Play.LastPlayed(0));
        // By 3.7 s the 3.5 s scene change is over and passage 2 is part-way through its line.
        // Tommy is talking in the starting happy state with a male voice clip.
        Play.Do("JsonParserScript.ImportChapter1", "ChapterControl.StartChapter 0", "wait 3.7");
        const string line = "Hi Inna! Ready for the big night?";
        var tommy = RefScript.Instance.tommyChar.GetComponent<Animator>();
        Assert.True(tommy.GetBool("isTalking"));
        Assert.Equal("prica srecno pocetna", tommy.state);
        Assert.StartsWith("male voice", AudioManager.Instance.talkingSrc.clip.name);
        Assert.NotEqual(line, Play.Passage.contentDisplay.text);
        // The shown text is a strict prefix of the full line, which proves it is typed from the
        // left.
        Assert.StartsWith(Play.Passage.contentDisplay.text, line);
        // A tap during typing stays on passage 2. After one more second the full line is shown and
        // Tommy stops talking.
        Play.Do("tap");
        Assert.Equal("2", Play.Passage.name);

        Play.Do("wait 1");
        Assert.Equal(line, Play.Passage.contentDisplay.text);
        Assert.False(tommy.GetBool("isTalking"));
        Assert.Equal(3, Camera.main.transform.position.x);
        // Two more taps move on through passage 3 to the choice, which lists both options. Option
        // 1 leads to passage 5.
        Assert.Contains("options: Go to the party | Stay home", Play.Do("tap", "wait 1", "tap"));
        Play.Do("PassagScript.SelectOption1", "wait 1");
        Assert.Equal("5", Play.Passage.name);
        Assert.False(RefScript.Instance.innaChar.GetComponent<Animator>().GetBool("isTalking"));
    }

    [Fact]
    public void AnOptionWithAHeartPriceTakesTheHeartsOrOpensTheShop()
    {
        Play.Start(prefs: Play.LastPlayed(0));
        Play.StartChapter1();
        Play.Do("tap", "wait 1");
        var options = Play.Passage.options;
        // Each option gets a Price child whose first child, Amount, holds a heart price as text.
        // The option code reads this price when the option is picked.
        foreach (var (option, hearts) in new[] { (options[0], "9"), (options[1], "5") })
        {
            var price = new GameObject("Price");
            price.transform.SetParent(option.transform);
            new GameObject("Amount", typeof(Text)).transform.SetParent(price.transform);
            price.transform.GetChild(0).GetComponent<Text>().text = hearts;
        }
        // Option 0 costs 9 hearts but only 8 are held, so the shop opens and the passage stays at
        // 3.
        Play.Do("PassagScript.SelectOption0");
        Assert.True(Play.Menu.ShopCanvas.activeSelf);
        Assert.Equal("3", Play.Passage.name);

        // Option 1 costs 5 hearts, so 8 becomes 3 and play moves to passage 5. The chosen option's
        // text is saved as a PlayerPrefs key set to 1.
        Play.Do("ShopCanvas.SetActive false", "PassagScript.SelectOption1", "wait 0.1");
        Assert.Equal("5", Play.Passage.name);
        Assert.Equal(3, Play.Hearts);
        Assert.Equal(1, PlayerPrefs.GetInt("Stay home"));
    }

    [Fact]
    public void SceneChangePlacesCharactersSavesProgressThenSwitchesBackgroundAndMusic()
    {
        Play.Start(prefs: Play.LastPlayed(0));
        // At 0.1 s the scene effect is on, Inna and Tommy are placed at -5 and 5, and passage 1 is
        // saved as progress.
        Play.Do("JsonParserScript.ImportChapter1", "ChapterControl.StartChapter 0", "wait 0.1");
        Assert.True(Play.Menu.SceneEff.activeSelf);
        Assert.Equal(-5, RefScript.Instance.innaChar.transform.position.x);
        Assert.Equal(5, RefScript.Instance.tommyChar.transform.position.x);
        Assert.Equal("1", PlayerPrefs.GetString("lastPlayedPassage0"));
        // At 1.7 s the interstitial shows and the background and music switch. At 3.5 s the effect
        // ends and passage 2 begins.
        string screen = Play.Do("wait 1.7");
        Assert.Contains("interstitial ad shown", screen);
        Assert.Contains("scene: IROOM | sound: innalilyroomAudio", screen);
        Play.Do("wait 1.8");
        Assert.False(Play.Menu.SceneEff.activeSelf);
        Assert.Equal("2", Play.Passage.name);

        PlayerPrefs.SetString("lastPlayedPassage0", "2");
        // Activating items directly runs no scene effect and leaves the saved passage alone. Bob
        // appears at x = 0.
        Play.Do("RefScript.ActivateItem iroom", "RefScript.ActivateItem bob");
        Assert.False(Play.Menu.SceneEff.activeSelf);
        Assert.Equal("2", PlayerPrefs.GetString("lastPlayedPassage0"));
        Assert.True(RefScript.Instance.bobChar.activeSelf);
        Assert.Equal(0, RefScript.Instance.bobChar.transform.position.x);
    }

    [Fact]
    public void AnIncomingCallRingsWhileItsPassageIsOn()
    {
        // Progress is saved at passage 6, so ContinueChapter resumes there. The ring plays while
        // that passage is on and stops on the tap that leaves it.
        Play.Start(prefs: Play.LastPlayed(0) + (Action)(() => PlayerPrefs.SetString("lastPlayedPassage0", "6")));
        Play.Do("JsonParserScript.ImportChapter1", "ChapterControl.StartChapter 0", "ChapterControl.ContinueChapter", "wait 1");
        var phone = AudioManager.Instance.passageAudioEffect;
        Assert.Equal("ringingSound", phone.clip.name);
        Assert.True(phone.isPlaying);
        Play.Do("tap");
        Assert.False(phone.isPlaying);
    }

    [Fact]
    public void WardrobeSwipesWrapSaveTheLookPerCharacterAndMasksGoOnAndOff()
    {
        Play.Start(prefs: Play.LastPlayed(0));
        Play.StartChapter1();
        // The steps take option 0 to reach the change room, where Inna starts on hat 1, eyes 1 and
        // dress 1 with the female wardrobe colour.
        Play.Do("tap", "wait 1", "PassagScript.SelectOption0", "wait 1", "tap", "wait 1", "tap", "wait 0.1");
        var inna = GameControl.Instance.innaChange;
        Assert.Contains("wardrobe: hat 1, eyes 1, dress 1", Player.Report());
        Assert.Equal(GameControl.Instance.femaleWardrobeColor, GameControl.Instance.imagesToRecolor[0].color);
        // Swiping left from dress 1 wraps to dress 6, the last one.
        Assert.Contains("wardrobe: hat 1, eyes 1, dress 6", Play.Do("swipe Dresses left"));
        Assert.Equal("Inna dress 6", inna.mainMaterial.mainTexture.name);
        // Dresses go 6, 1, 2, eyes go 1 to 2, and hats wrap left from 1 to 3.
        Play.Do("swipe Dresses right", "swipe Dresses right", "swipe Eyes right", "swipe Hats left");
        Assert.Contains("wardrobe: hat 3, eyes 2, dress 2", Player.Report());
        Assert.True(inna.changeItems[1].objectModel.activeSelf);
        Assert.Equal("Inna hat 3(Clone)", inna.hatParent.transform.GetChild(0).name);

        // The picks are saved as zero-based indices: dress 2 is stored as 1, eyes 2 as Outfit 1
        // and hat 3 as Hair 2. Tommy's dress keeps 0.
        Play.Do("GameControl.ContinueStory", "wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("lastUsedDressInna"));
        Assert.Equal(1, PlayerPrefs.GetInt("lastUsedOutfitInna"));
        Assert.Equal(2, PlayerPrefs.GetInt("lastUsedHairInna"));
        Assert.Equal(0, PlayerPrefs.GetInt("lastUsedDressTommy"));
        Assert.False(GameControl.Instance.changeRoom.activeSelf);
        Assert.Equal("9", Play.Passage.name);
        // Passage 9 puts on Inna's mask and removes her hat. The next passage clears the mask and
        // stores Innamask = 0.
        Assert.True(inna.maskObject.activeSelf);
        Assert.Equal(0, inna.hatParent.transform.childCount);
        Play.Do("tap", "wait 0.1");
        Assert.Equal(0, PlayerPrefs.GetInt("Innamask"));

        // Going home and reactivating Inna restores the saved dress, eyes and hat.
        Play.Do("MainMenuScript.GoHome", "RefScript.ActivateItem inna");
        Assert.Equal("Inna dress 2", inna.mainMaterial.mainTexture.name);
        Assert.Equal("Inna eyes 2", inna.mainEye.mainTexture.name);
        Assert.Equal("Inna hat 3(Clone)", inna.hatParent.transform.GetChild(0).name);
        // Starting over resets Inna's saved dress to 0 and goes back to passage 1.
        Play.Do("JsonParserScript.ImportChapter1", "ChapterControl.StartChapter 0", "ChapterControl.StartOverChapter");
        Assert.Equal(0, PlayerPrefs.GetInt("lastUsedDressInna"));
        Assert.Equal("1", ChapterScript.currentPassage.name);

        // Lily's second and third dresses are worn over the see-through texture, as LoadDress restores them.
        Play.Start(prefs: Play.LastPlayed(0));
        var lily = GameControl.Instance.lilyChange;
        // One swipe right from Lily's first dress gives the see-through texture. Three swipes left
        // wrap past the first dress and end on a see-through dress again.
        Play.Do("RefScript.ActivateItem lily", "GameControl.ShowChangeRoom", "swipe Dresses right");
        Assert.Equal("Lily see-through", lily.mainMaterial.mainTexture.name);
        Play.Do("swipe Dresses left", "swipe Dresses left", "swipe Dresses left");
        Assert.Equal("Lily see-through", lily.mainMaterial.mainTexture.name);
        Assert.True(lily.changeItems[2].objectModel.activeSelf);
    }

    [Fact]
    public void ArabicChapterShowsReshapedTextWithArabicNamesTypedFromTheRight()
    {
        Play.Start("ar", Play.LastPlayed(0));
        // FixNames switches to the Arabic character names before import.
        Play.Do("JsonParserScript.FixNames", "JsonParserScript.ImportChapter1", "ChapterControl.StartChapter 0", "wait 3.5");
        const string line = "؟ﺪﻌﺘﺴﻣ ﺖﻧﺃ ﻞﻫ !ﻲﻣﻮﺗ ﺎﻳ ﺎﺒﺣﺮﻣ";
        string typed = Play.Passage.contentDisplay.text;
        Assert.NotEqual(line, typed);
        // Part-way through, the typed text is a strict suffix of the reshaped line, so it grows
        // from the right. After one more second the whole line is shown.
        Assert.EndsWith(typed, line);
        Play.Do("wait 1");
        Assert.Equal(line, Play.Passage.contentDisplay.text);
        Assert.Equal("ﺎﻨﻳﺇ", Play.Passage.charNameDisplay.text);
    }
}
