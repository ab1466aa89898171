/*
 * Plays the chapter book through short sessions and checks the menus, the saved PlayerPrefs keys
 * and the heart count they leave behind. Each test builds its starting preferences by adding
 * Action delegates with +, so they run in order as one multicast delegate. It then drives the game
 * with Play.Do steps and asserts on what those steps changed. Unlocked is the only helper: it
 * marks a chapter unlocked and stores the moment it opens as DateTime.ToBinary text.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The book of chapters: opening it, chapter states, starting and buying chapters, finishing one, going home.</summary>
public class BookTests
{
    /// <summary>
    /// A negative hoursToUnlock gives a moment that has already passed, and a positive one gives a
    /// countdown: Unlocked(2, 5) opens chapter 2 five hours after the session starts.
    /// </summary>
    static Action Unlocked(int chapter, double hoursToUnlock)
    {
        return () =>
        {
            PlayerPrefs.SetInt("chapterUnlocked" + chapter, 1);
            PlayerPrefs.SetString("chapterUnlockTime" + chapter, DateTime.Now.AddHours(hoursToUnlock).ToBinary().ToString());
        };
    }

    [Fact]
    public void OpeningTheBookShowsItAfterTheHeartsAndTheFingerHintOncePerInstall()
    {
        Play.Start(prefs: Play.LastPlayed(0));
        Play.Do("GameControl.OpenBook", "wait 1");
        Assert.True(Play.Menu.SplashPanel.activeSelf);
        Play.Do("wait 0.3");
        Assert.False(Play.Menu.SplashPanel.activeSelf);
        Assert.True(Play.Menu.chapterMenu.activeSelf);
        Assert.Equal("bookAudio", AudioManager.Instance.musicAsrc.clip.name);
        Play.Do("wait 1.5");
        Assert.Equal("fingerAnim", Play.Menu.finger.GetComponent<Animator>().state);
        Assert.True(Play.Menu.finger.activeSelf);

        // Reopening the book in the same session shows the chapter menu again, but the finger hint
        // stays hidden because it is shown only once.
        Play.Do("back", "GameControl.OpenBook", "wait 3");
        Assert.True(Play.Menu.chapterMenu.activeSelf);
        Assert.False(Play.Menu.finger.activeSelf);
    }

    [Fact]
    public void ChapterButtonsShowLockedTimedAndBoughtChapters()
    {
        Play.Start(prefs: Play.LastPlayed(0) + Unlocked(1, -1) + Unlocked(2, 5));
        var buttons = Play.Menu.chapterButtons;
        Assert.True(buttons[1].interactable);
        Assert.False(buttons[1].transform.GetChild(4).gameObject.activeSelf);
        // Chapter 1's unlock time passed an hour ago, so opening the book marks it bought.
        Assert.Equal(1, PlayerPrefs.GetInt("chapterBought1"));
        Assert.True(buttons[2].transform.GetChild(3).gameObject.activeSelf);
        // Five hours minus the few seconds the session took reads 04:59:5x, so only that prefix is
        // checked.
        Assert.StartsWith("04:59:5", buttons[2].transform.GetChild(4).GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("13", buttons[2].transform.GetChild(6).GetComponent<UnityEngine.UI.Text>().text);
        Assert.False(buttons[3].interactable);
        Assert.True(buttons[3].transform.GetChild(2).gameObject.activeSelf);

        // A later chapter whose time has passed leaves the running countdown on its own time.
        Play.Start(prefs: Play.LastPlayed(0) + Unlocked(1, 5) + Unlocked(2, -1));
        Play.Do("wait 1.1");
        // Chapter 1 is still five hours away, so it stays unbought even though chapter 2's time
        // has passed, and its own countdown is still shown.
        Assert.Equal(0, PlayerPrefs.GetInt("chapterBought1"));
        Assert.StartsWith("04:59:5", Play.Menu.chapterButtons[1].transform.GetChild(4).GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void StartChapterOffersBuyingLockedOrUnboughtChaptersAndContinueForOneSavedMidway()
    {
        Play.Start(prefs: Play.LastPlayed(0) + Unlocked(2, 5));
        Play.Do("ChapterControl.StartChapter 3");
        Assert.True(Play.Menu.BuyChapterForHearts.activeSelf);
        Assert.Equal("16", Play.Menu.chapterPrice.text);
        Play.Do("back", "ChapterControl.StartChapter 2");
        Assert.Equal("13", Play.Menu.chapterPrice.text);
        Assert.False(Play.Menu.gameMenu.activeSelf);

        // With a saved passage, starting chapter 2 shows the options panel instead of the buy
        // dialog, even though its timer is still running.
        PlayerPrefs.SetString("lastPlayedPassage2", "7");
        Play.Do("back", "ChapterControl.StartChapter 2");
        Assert.True(Play.Menu.optionsPanel.activeSelf);
        Assert.Equal("chapter 3 icon", Play.Menu.chapIconDisplay.sprite.name);
    }

    [Fact]
    public void BuyingAChapterTakesItsPriceOrOpensTheShop()
    {
        Play.Start(prefs: Play.LastPlayed(0) + (Action)(() => PlayerPrefs.SetInt("NoOfHearts", 20)));
        Play.Do("ChapterControl.StartChapter 1", "ChapterControl.unlockChapterForHearts");
        // 20 hearts less chapter 1's price leaves 10.
        Assert.Equal(10, Play.Hearts);
        Assert.Equal(1, PlayerPrefs.GetInt("chapterBought1"));
        Assert.False(Play.Menu.BuyChapterForHearts.activeSelf);
        Assert.True(Play.Menu.chapterButtons[1].interactable);

        Play.Do("ChapterControl.StartChapter 2", "ChapterControl.unlockChapterForHearts");
        // The 10 remaining hearts don't cover chapter 2's price here, so nothing is taken, the
        // shop opens and the chapter stays locked.
        Assert.Equal(10, Play.Hearts);
        Assert.True(Play.Menu.ShopCanvas.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("chapterUnlocked2"));
    }

    [Fact]
    public void FinishingAChapterUnlocksTheNextOnATimerPaysTenHeartsOnceAndTurnsThePage()
    {
        Play.Start(prefs: Play.LastPlayed(0) + (Action)(() => PlayerPrefs.SetString("lastPlayedPassage0", "12")));
        Play.Do("JsonParserScript.ImportChapter1", "ChapterControl.StartChapter 0", "ChapterControl.ContinueChapter", "wait 2", "tap", "wait 1");
        Assert.True(Play.Menu.ChapterEnd.activeSelf);
        Assert.False(Play.Menu.gameMenu.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("chapterUnlocked1"));
        Assert.Equal("Start", PlayerPrefs.GetString("lastPlayedPassage0"));
        Play.Do("MainMenuScript.FinishedChapteOnClose", "wait 4");
        Assert.Equal(18, Play.Hearts);
        Assert.Equal(1, AutoFlip.Instance.currentPage);
        // Finishing chapter 0 starts a twelve-hour timer for the next chapter, shown as 11:59:5x.
        Assert.Contains("Chapter2: open 11:59:5", Play.Do("tap", "wait 1"));
        // A second tap leaves the count at 18, so the ten-heart reward is paid only once.
        Assert.Equal(18, Play.Hearts);
        Assert.False(Play.Menu.ChapterEnd.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("chapterUnlocked2"));
    }

    [Fact]
    public void GoingHomeClosesTheChapterAndContinueResumesAtTheSavedPassage()
    {
        Play.Start(prefs: Play.LastPlayed(0));
        Play.StartChapter1();
        PlayerPrefs.SetInt("Innamask", 1);
        Play.Do("MainMenuScript.GoHome");
        Assert.Equal(0, PlayerPrefs.GetInt("Innamask"));
        // GoHome removes the chapter object and clears the Innamask flag that was set just before
        // it.
        Assert.Null(GameObject.Find("enChapter1"));
        Assert.True(Play.Menu.chapterMenu.activeSelf);
        Assert.False(Play.Menu.gameMenu.activeSelf);
        Assert.False(RefScript.Instance.innaChar.activeSelf);

        Play.Do("JsonParserScript.ImportChapter1", "ChapterControl.StartChapter 0");
        Assert.True(Play.Menu.optionsPanel.activeSelf);
        Play.Do("ChapterControl.ContinueChapter", "wait 0.1");
        Assert.Equal("1", ChapterScript.currentPassage.name);
        Assert.True(Play.Menu.SceneEff.activeSelf);
    }
}
