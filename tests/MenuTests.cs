/*
 * Drives the main menu through the Play harness and checks what the player sees and keeps.
 * Play.Start and Play.Restart boot the game, optionally with saved preferences that set the
 * last-played gap and streak day. Play.Do runs scripted steps, such as method calls, waits, taps
 * and the back key, and returns the resulting screen text for substring checks. State carries
 * across steps within one test through PlayerPrefs, GameControl.Instance, AudioManager.Instance
 * and Play.Menu. Heart counts start at 8, so each payout is read as the difference from 8.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The main menu: start, daily reward, rewards, shop, settings, ads, back key, sound hooks.</summary>
public class MenuTests
{
    [Fact]
    public void FirstStartShowsEightHeartsBannerInterstitialMusicAndTheAdAfterTwoSeconds()
    {
        // The interstitial is already reported by the Start call itself. The main menu ad is still
        // hidden at 1.5 s and appears only once the clock passes 2 s.
        Assert.Contains("interstitial ad shown", Play.Start());
        Play.Do("wait 1.5");
        Assert.False(Play.Named("MainMenuAd").activeSelf);
        string screen = Play.Do("wait 0.5");
        Assert.StartsWith("hearts 8 | banner | MainMenu DailyPanel", screen);
        Assert.True(GameControl.Instance.RewardVideoBtn.activeSelf);
        var ad = Play.Named("MainMenuAd").GetComponent<NativeADUnit>();
        Assert.True(ad.gameObject.activeSelf);
        Assert.Equal("Test ad", ad.headlineContent.text);
        Assert.Equal("mainImageNativeAd", ad.nativeAdTexture.sprite.name);
        Assert.Contains("sound: splashAudio", screen);
        Assert.False(GameControl.Instance.changeRoom.activeSelf);
    }

    /// <summary>
    /// Start counts as the first launch and each Restart as the next, so the prompt stays hidden on
    /// launch 2 and shows on launch 3. After DontRateEverEverEverAgain, launches 4 to 6 would
    /// include another third launch, yet the prompt stays hidden.
    /// </summary>
    [Fact]
    public void RatePromptComesOnEveryThirdStartUntilRated()
    {
        Play.Start();
        Play.Restart();
        Assert.False(Play.Menu.rateMenu.activeSelf);
        Play.Restart();
        Assert.True(Play.Menu.rateMenu.activeSelf);
        Play.Do("MainMenuScript.DontRateEverEverEverAgain");
        Play.Restart();
        Play.Restart();
        Play.Restart();
        Assert.False(Play.Menu.rateMenu.activeSelf);
    }

    [Fact]
    public void NextDayContinuesTheStreakAndCollectingPaysTheDay()
    {
        // With a one-day gap and the streak at 3, days 1 to 3 show as collected (v) and day 4 is
        // current (*).
        Play.Start(prefs: Play.LastPlayed(1, 3));
        Assert.Contains("daily reward: 1v 2v 3v 4* 5 6 7", Player.Report());
        // The three-second wait lets the payout land. Day 4 pays 4 hearts, so 8 becomes 12, and
        // the collected mark (child 3) turns on for that day's button.
        Play.Do("MainMenuScript.CollectDailyReward", "wait 3");
        Assert.Equal(12, Play.Hearts);
        Assert.True(Play.Menu.dailyRewButtons[3].transform.GetChild(3).gameObject.activeSelf);
        Assert.False(Play.Menu.DailyPanel.activeSelf);
        Assert.True(Play.Menu.SplashPanel.activeSelf);
    }

    [Fact]
    public void StreakRestartsAfterALongerGapWrapsAfterDaySevenAndWaitsOnTheSameDay()
    {
        // A three-day gap throws the streak back to day 1 in redniDan. A one-day gap after day 7
        // also lands on 1, which is the wrap. A zero-day gap keeps day 5 and does not open the
        // daily panel.
        Play.Start(prefs: Play.LastPlayed(3, 4));
        Assert.Equal(1, PlayerPrefs.GetInt("redniDan"));
        Assert.Contains("daily reward: 1* 2 3", Player.Report());
        Play.Start(prefs: Play.LastPlayed(1, 7));
        Assert.Equal(1, PlayerPrefs.GetInt("redniDan"));
        Play.Start(prefs: Play.LastPlayed(0, 5));
        Assert.False(Play.Menu.DailyPanel.activeSelf);
        Assert.Equal(5, PlayerPrefs.GetInt("redniDan"));
    }

    [Fact]
    public void WatchedVideoPaysThreeHeartsOnCloseAndACutShortOneShowsSomethingWrong()
    {
        Play.Start(prefs: Play.LastPlayed(0));
        // The 1.5 s wait lets the menu settle before the video is requested. The reward button
        // hides while the video runs, and the watched panel appears after 1.2 s.
        Play.Do("wait 1.5", "GameControl.ShowVideoForTwoHearts", "wait 1.2");
        Assert.False(GameControl.Instance.RewardVideoBtn.activeSelf);
        Assert.True(Play.Menu.WatchedVideoPanel.activeSelf);
        // Three hearts are added only when the watched panel is closed, so 8 becomes 11.
        Play.Do("MainMenuScript.watchedVideoOnClose", "wait 4");
        Assert.Equal(11, Play.Hearts);
        Assert.False(Play.Menu.WatchedVideoPanel.activeSelf);

        // Reporting the video as closed early through IzAS_PrekinutVideo shows SomethingWrong
        // instead of the watched panel and leaves hearts at 11.
        Play.Do("GameControl.ShowVideoForTwoHearts", "AdManager.IzAS_PrekinutVideo closed", "wait 1.2");
        Assert.True(Play.Menu.SomethingWrong.activeSelf);
        Assert.False(Play.Menu.WatchedVideoPanel.activeSelf);
        Assert.Equal(11, Play.Hearts);
    }

    [Fact]
    public void SocialRewardPaysThreeHeartsOncePerInstall()
    {
        Play.Start(prefs: Play.LastPlayed(0));
        Play.Do("MainMenuScript.CheckFB", "MainMenuScript.FacebookReward", "wait 0.5");
        Assert.True(Play.Menu.FacebookPanel.activeSelf);
        // DelayFBReward pays 3 hearts after its delay (8 to 11) and hides the twoHeartsFB offer.
        Play.Do("MainMenuScript.DelayFBReward", "wait 3");
        Assert.Equal(11, Play.Hearts);
        Assert.False(Play.Menu.twoHeartsFB.activeSelf);
        // The restart keeps the saved preferences, so the same check-and-reward steps no longer
        // open the panel: the reward is granted once per install.
        Play.Restart(prefs: Play.LastPlayed(0));
        Play.Do("MainMenuScript.CheckFB", "MainMenuScript.FacebookReward", "wait 0.5");
        Assert.False(Play.Menu.FacebookPanel.activeSelf);
        Assert.False(Play.Menu.twoHeartsFB.activeSelf);
    }

    [Fact]
    public void ShopLeavesHeartsUnpaidAndAddsThemOnlyForAPaidPurchase()
    {
        Play.Start(prefs: Play.LastPlayed(0));
        // Buy1 goes through without a paid purchase, so hearts stay at 8.
        Play.Do("ShopCanvas.SetActive true", "PrikazijLocCenu.Buy1");
        Assert.Equal(8, Play.Hearts);
        // Only the next purchase is marked as paid. Buy2 then adds 50 hearts (8 to 58) and logs
        // the kupovina2 event, while Buy5 right after adds nothing.
        StandInStore.PayNextPurchase();
        Play.Do("PrikazijLocCenu.Buy2");
        Assert.Equal(58, Play.Hearts);
        Assert.Contains("kupovina2", Device.GameActivity.Current.analyticsEvents);
        Play.Do("PrikazijLocCenu.Buy5");
        Assert.Equal(58, Play.Hearts);
    }

    [Fact]
    public void MusicToggleIsRememberedAndRatingAsksTheStore()
    {
        Play.Start(prefs: Play.LastPlayed(0));
        // Toggling music swaps the icon and stops the music source. The restart shows that
        // isAudioOn was saved, and toggling again resumes the menu track.
        Play.Do("SettingsMenu.SetActive true", "SettingsMenuScript.MusicToggle");
        Assert.Equal("music off icon", Play.Named("MusicIcon").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.False(AudioManager.Instance.musicAsrc.isPlaying);
        Play.Restart(prefs: Play.LastPlayed(0));
        Assert.False(AudioManager.Instance.isAudioOn);
        Assert.False(AudioManager.Instance.musicAsrc.isPlaying);
        Play.Do("SettingsMenu.SetActive true", "SettingsMenuScript.MusicToggle");
        Assert.Equal("splashAudio", AudioManager.Instance.musicAsrc.clip.name);
        Assert.True(AudioManager.Instance.musicAsrc.isPlaying);

        // Rating from settings opens the store page and stores rated = 1. OpenUrl reports the
        // address it was given.
        string screen = Play.Do("SettingsMenuScript.Rate", "MainMenuScript.OpenUrl https://example.org/story");
        Assert.Contains("store page opened for rating", screen);
        Assert.Contains("opened https://example.org/story", screen);
        Assert.Equal(1, PlayerPrefs.GetInt("rated"));
    }

    [Fact]
    public void ClickOnANativeAdClosesEverySlotAndRestoresTheBookItems()
    {
        Play.Start(prefs: Play.LastPlayed(0));
        // Opening the book at 2 s shows the chapters ad and hides Interstitial1 and Download9
        // while that ad occupies their place.
        Play.Do("wait 2", "GameControl.OpenBook", "wait 1.5");
        Assert.True(Play.Named("ChaptersAd1").activeSelf);
        Assert.False(Play.Menu.Interstitial1.activeSelf);
        Assert.False(Play.Menu.Download9.activeSelf);
        NativeADControl.ShowSettingsMenuNativeAD();
        Assert.Equal("Test ad", Play.Named("SettingsAd").GetComponent<NativeADUnit>().headlineContent.text);

        // One click on the main menu ad deactivates every object carrying a NativeADUnit,
        // including the chapters and settings slots. It also brings back the two hidden book items
        // and logs ClickOnNativeAd.
        string screen = Play.Do("MainMenuAd.AdOnClick", "MainMenuAd.AdInfo");
        Assert.Contains("native ad opened", screen);
        Assert.Contains("opened https://support.google.com/adsense/troubleshooter/1631343", screen);
        Assert.DoesNotContain(Engine.Objects(), go => go.activeSelf && go.GetComponent<NativeADUnit>() != null);
        Assert.True(Play.Menu.Interstitial1.activeSelf);
        Assert.True(Play.Menu.Download9.activeSelf);
        Assert.Contains("ClickOnNativeAd", Device.GameActivity.Current.analyticsEvents);
    }

    [Fact]
    public void BackClosesTheFirstOpenPanelInOrderPaysTheDailyRewardAndQuitsWhenNoneIsOpen()
    {
        // A plain Start means the first launch, so the daily panel is open underneath whatever
        // else is shown.
        Play.Start();
        // Back closes only the topmost panel in its order: the shop goes, the daily panel stays.
        Play.Do("ShopCanvas.SetActive true", "back");
        Assert.False(Play.Menu.ShopCanvas.activeSelf);
        Assert.True(Play.Menu.DailyPanel.activeSelf);
        // Back on the daily panel collects day 1, which pays 1 heart (8 to 9).
        Play.Do("back", "wait 3");
        Assert.Equal(9, Play.Hearts);
        Play.Do("SettingsMenu.SetActive true", "back");
        Assert.False(Play.Menu.settingsMenu.activeSelf);
        Assert.False(Engine.QuitRequested);
        // With no panel left open, back asks the engine to quit.
        Play.Do("back");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void SoundHooksPlayAtTheirPitchOnlyWhileAudioIsOnAndVibrationAsksTheDevice()
    {
        Play.Start(prefs: Play.LastPlayed(0));
        // playSnd09 plays the pickup sound at pitch 0.9. After music is toggled off, playSnd2
        // plays nothing, so the last one-shot is still the earlier heart pop.
        var source = Play.Named("PickUpHeart").GetComponent<soundAnim>().AudSrc;
        Play.Do("soundAnim.playSnd09");
        Assert.Equal(0.9f, source.pitch);
        Assert.Equal("heart pop", source.lastOneShot.name);
        Play.Do("SettingsMenu.SetActive true", "SettingsMenuScript.MusicToggle", "soundAnim.playSnd2");
        Assert.Equal("heart pop", source.lastOneShot.name);

        // GameControl.Rate follows the same path as the settings rate button and also stores rated
        // = 1.
        string screen = Play.Do("vibrateScr.Vibrate", "GameControl.Rate");
        Assert.Contains("vibrate", screen);
        Assert.Contains("store page opened for rating", screen);
        Assert.Equal(1, PlayerPrefs.GetInt("rated"));
    }
}
