/*
 * Drives the main menu: it shows and hides panels, keeps the hearts balance in PlayerPrefs under
 * "NoOfHearts" and on screen, runs a seven-day daily reward based on the last saved play date, and
 * locks chapter buttons behind a twelve-hour countdown. Start reads the saved state, calls
 * CheckUnlockedChapters, then schedules dayCheck and a native ad. The reward methods (chapter end,
 * Facebook, rewarded video, daily) start their coroutines only while the shared corStarted flag is
 * false, and each coroutine clears the flag when it ends. SetChapterUnlockTime stores an unlock
 * time, CheckUnlockedChapters reads it back and starts RefreshTimer, and RefreshTimer writes into
 * timerDisplayToUpdate, which the buy panel methods swap.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This controls the START panel in the main menu
/// Plus the extra stuff like daily reward 
/// FB post reward etc
/// </summary>

public class MainMenuScript : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it stays null until this object's Start has run.
    /// </summary>
    public static MainMenuScript Instance;
    /// <summary>
    /// The Escape handler in Update checks these panels in a fixed order and closes only the first
    /// open one it finds.
    /// </summary>
    public GameObject mainMenu, settingsMenu, chapterMenu, gameMenu, rateMenu, optionsPanel, SplashPanel, ShopCanvas, WatchedVideoPanel, ChapterEnd, 
        SomethingWrong, BuyChapterForHearts, FacebookPanel, particleHeart, pickUpHeart, finger;
    public Text chapterPrice;
    public Image chapIconDisplay;
    public GameObject Interstitial1, Interstitial2, Interstitial3, Interstitial4, Interstitial5, Interstitial6, Interstitial7, Interstitial8, Interstitial9;
    public GameObject Download1, Download2, Download3, Download4, Download5, Download6, Download7, Download8, Download9;

    /// <summary>
    /// Static copy of the hearts balance. Each change re-reads PlayerPrefs "NoOfHearts" first, with
    /// a default of 8, so the stored value is what counts.
    /// </summary>
    public static int NoOfHearts;
	public Text heartsText;
    public GameObject SceneEff;
    public Image checkimg;
    /// <summary>
    /// Set in Start and added to the current time by SetChapterUnlockTime.
    /// </summary>
    System.TimeSpan twelveHours;
    /// <summary>
    /// One cached wait object shared by the reward coroutines and by RefreshTimer's one-second
    /// tick.
    /// </summary>
    WaitForSeconds oneSecond;

    string posaljiLoc;
    public Button[] chapterButtons;
    public GameObject twoHeartsFB;
    /// <summary>
    /// Mirrors PlayerPrefs "faceUsed": 0 means the Facebook reward is still open, 1 means it was
    /// taken.
    /// </summary>
    int faceUsed;

    /// <summary>
    /// Guard shared by the reward coroutines. While one of them runs, calls that would start
    /// another only switch on particleHeart.
    /// </summary>
    bool corStarted;

    /// <summary>
    /// True from ShowSplashForAd until DeactivateSplash.
    /// </summary>
    public static bool showingAd;

    // DAILY REWARD
    public GameObject DailyPanel;
    public Color blackC;
    private int totalDaysPlayed;
    /// <summary>
    /// Position in the weekly cycle, 1 to 7, stored under "redniDan". It is used as a 1-based index
    /// (button dayOutOfSeven - 1) and as the number of hearts that day pays.
    /// </summary>
    private int dayOutOfSeven;
    /// <summary>
    /// Children are reached by index: child 1 holds the gift animator, and child 3 is the check
    /// mark that plays "checkFillAnim" and is shown for days already collected.
    /// </summary>
    public GameObject[] dailyRewButtons;
    /// <summary>
    /// Countdown target read by RefreshTimer. When several chapters are counting down, the last one
    /// CheckUnlockedChapters visits sets it.
    /// </summary>
    private System.DateTime unlockTime;
    /// <summary>
    /// Text that RefreshTimer rewrites every second. It normally points at a chapter button's label
    /// and at the buy panel's label while that panel is open.
    /// </summary>
    private Text timerDisplayToUpdate;
    /// <summary>
    /// Chapter index whose button RefreshTimer updates and marks as bought.
    /// </summary>
    private int chapterOnTimerId;
    private System.TimeSpan remainingTime;
    /// <summary>
    /// Keeps RefreshTimer looping. It is cleared once the unlock time has passed.
    /// </summary>
    bool refresh;


    public Text buyChapterTimerDisplay;
    /// <summary>
    /// Holds the chapter button's timer label while the buy panel borrows timerDisplayToUpdate.
    /// </summary>
    Text chapterTimerDisplay;


    /// <summary>
    /// Runs each time the object is enabled, before Start on the first enable, so the language is
    /// loaded before Start sets any text.
    /// </summary>
    void OnEnable()
    {
        TextManager.LoadLanguage("local_en");

        checkimg.SetNativeSize();
    }

    // Use this for initialization
    void Start()
    {        
        Instance = this;        
        twelveHours = new System.TimeSpan(12, 0, 0);
        
        oneSecond = new WaitForSeconds(1.0f);

        // NO OF HEARTS SET START-----------------------------
        NoOfHearts = PlayerPrefs.GetInt("NoOfHearts", 8);
        heartsText.text = NoOfHearts.ToString();
        // -----------------------------NO OF HEARTS SET END     
        particleHeart.SetActive(false);
        // Every panel except mainMenu starts hidden, whatever state the scene was saved in.
        pickUpHeart.SetActive(false);
        SceneEff.SetActive(false);
        rateMenu.SetActive(false);
        settingsMenu.SetActive(false);
        mainMenu.SetActive(true);
        chapterMenu.SetActive(false);
        gameMenu.SetActive(false);
        ShopCanvas.SetActive(false);
        optionsPanel.SetActive(false);
        // The chapter buttons show the saved locks, timers and prices from the first frame.
        CheckUnlockedChapters();
        
    // An interstitial is requested on each entry into the menu scene.
    AdManager.ShowInterstitial();
    Debug.Log("Reklama na ulaz u app");
    // Until the player opts out through DontRateEverEverEverAgain, every third start opens the
    // rate prompt. For example, a stored count of 2 becomes 3, the prompt opens and the count is
    // reset to 0.
    if (PlayerPrefs.GetInt("rated") == 0)
        {
            int newvalue = PlayerPrefs.GetInt("numberOfStarts");
            newvalue++;
            if (newvalue >= 3)
            {
                PlayerPrefs.SetInt("numberOfStarts", 0);
                rateMenu.SetActive(true);
            }
            else
            {
                PlayerPrefs.SetInt("numberOfStarts", newvalue);
            }
            PlayerPrefs.Save();
        }
        else
        {
            rateMenu.SetActive(false);
        }
        // A stored 0, which is also what a missing key returns, means audio on.
        if (PlayerPrefs.GetInt("musicOn") == 0)
        {
            AudioManager.Instance.EnableAudio();
            AudioManager.Instance.PlayMainMenuMusic();
            Debug.Log("audio ON");
        }
        else
        {
            AudioManager.Instance.MuteAudio();
            Debug.Log("audio OFF");
        }
        // dayCheck may hide SplashPanel and open DailyPanel. The native ad follows two seconds
        // later.
        Invoke("dayCheck", 0);
        Invoke("ShowNativeAdAtStart", 2);
    }

    public void ShowNativeAdAtStart()
    {
        NativeADControl.ShowMainMenuNativeAD();
    }

    /// <summary>
    /// Adds no hearts itself. When AdManager reports the video was watched to the end, it opens
    /// WatchedVideoPanel, and closing that panel through watchedVideoOnClose pays 3 hearts.
    /// </summary>
    public void AddHearts()
    {
        if (AdManager.didFinishWatchingVideo == true)
        {
            particleHeart.SetActive(false);
            pickUpHeart.SetActive(false);
            WatchedVideoPanel.SetActive(true);           
        }
        else
        {
            SomethingWrong.SetActive(true);
            Debug.Log("Prekinuo video, nije dobio nista");
        }
        // The shop is closed in both cases so the result panel is not covered.
        if (ShopCanvas.activeInHierarchy == true)
        {
            ShopCanvas.SetActive(false);
        }
    }
    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }
    /// <summary>
    /// Only opens the ChapterEnd panel. The 10-heart payout happens when the panel is closed,
    /// through FinishedChapteOnClose.
    /// </summary>
    public void Finishedchapter()
    {
        particleHeart.SetActive(false);
        pickUpHeart.SetActive(false);
        ChapterEnd.SetActive(true);
        
        if(finger.activeSelf)
        {
            finger.SetActive(false);
        }

    }
    public void FinishedChapteOnClose()
    {
        particleHeart.SetActive(true);
        if (corStarted == false)
        {
            corStarted = true;
            StartCoroutine("heartEff_CE");
        }
    }
    /// <summary>
    /// Timeline: 1.3 s, then the panel hides; 1.4 s more, then the pickup shows; 1 s more, then 10
    /// hearts are added. About 3.7 s in all before corStarted is cleared.
    /// </summary>
    IEnumerator heartEff_CE()
    {        
        yield return new WaitForSeconds(1.3f);
        ChapterEnd.SetActive(false);
        yield return new WaitForSeconds(1.4f);
        pickUpHeart.SetActive(true);
        AudioManager.Instance.PlayBtnSound();
        yield return oneSecond;
        AddheartsShop(10);     
        heartsText.GetComponent<Animator>().Play("coinTextAnim");
        AutoFlip.Instance.FlipRightPage();
        corStarted = false;
    }

    // FB REWARD COLLECT
    public void FacebookReward()
    {
        // One-time reward. "faceUsed" is saved as 1 before the panel opens, so later calls do
        // nothing even if the panel is closed without collecting.
        faceUsed = PlayerPrefs.GetInt("faceUsed", 0);
        if (faceUsed < 1)
        {            
            faceUsed = 1;
            PlayerPrefs.SetInt("faceUsed", 1);
            PlayerPrefs.Save();
            // The panel opens 0.3 s later, through UpaliFacePanel.
            Invoke("UpaliFacePanel", 0.3f);
        }
    }

    /// <summary>
    /// Closes GameControl's settings panel and opens FacebookPanel. Closing FacebookPanel, by
    /// button or Escape, leads to DelayFBReward.
    /// </summary>
    void UpaliFacePanel()
    {
        GameControl.Instance.SettingsPanel.SetActive(false);
        particleHeart.SetActive(false);
        pickUpHeart.SetActive(false);
        FacebookPanel.SetActive(true);
        AudioManager.Instance.PlayClickSound();
    }

    public void DelayFBReward()
    {
        particleHeart.SetActive(true);
        if (corStarted == false)
        {
            corStarted = true;
            StartCoroutine("heartEff_FB");
        }
    }
    /// <summary>
    /// Same 1.3 s and 1.4 s timeline as the other reward coroutines, but it adds 3 hearts straight
    /// to PlayerPrefs instead of calling AddheartsShop. It then hides the twoHeartsFB offer and
    /// brings back SplashPanel.
    /// </summary>
    IEnumerator heartEff_FB()
    {
        yield return new WaitForSeconds(1.3f);
        FacebookPanel.SetActive(false);
        yield return new WaitForSeconds(1.4f);
        AudioManager.Instance.PlayBtnSound();
        pickUpHeart.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        NoOfHearts = PlayerPrefs.GetInt("NoOfHearts", 8);
		PlayerPrefs.SetInt("NoOfHearts", NoOfHearts + 3);
		PlayerPrefs.Save();
        // Read back after saving so the static field and the label show the stored total.
        NoOfHearts = PlayerPrefs.GetInt("NoOfHearts", 8);
        twoHeartsFB.SetActive(false);
        heartsText.text = NoOfHearts.ToString();
        corStarted = false;

        heartsText.GetComponent<Animator>().Play("coinTextAnim");
        if (SplashPanel.activeSelf == false)
        {
            SplashPanel.SetActive(true);
        }
    }

    // VIDEO REWARD COLLECT
    public void watchedVideoOnClose()
    {
        particleHeart.SetActive(true);
        if (corStarted == false)
        {
            corStarted = true;
            StartCoroutine("heartEff_RV");
        }
    }
    /// <summary>
    /// Rewarded-video payout: 3 hearts about 3.7 s after the panel is closed.
    /// </summary>
    IEnumerator heartEff_RV()
    {        
        yield return new WaitForSeconds(1.3f);
        WatchedVideoPanel.SetActive(false);
        yield return new WaitForSeconds(1.4f);
        pickUpHeart.SetActive(true);
        AudioManager.Instance.PlayBtnSound();
        yield return oneSecond;
        AddheartsShop(3);
        heartsText.GetComponent<Animator>().Play("coinTextAnim");
        corStarted = false;
    }

    /// <summary>
    /// Reads the stored balance, adds to it, saves and updates the label. For example, with no
    /// saved key the default 8 plus 3 gives 11.
    /// </summary>
    public void AddheartsShop(int number)
    {
        NoOfHearts = PlayerPrefs.GetInt("NoOfHearts", 8);
        NoOfHearts = NoOfHearts + number;
        PlayerPrefs.SetInt("NoOfHearts", NoOfHearts);
        PlayerPrefs.Save();
        heartsText.text = NoOfHearts.ToString();
    }

    /// <summary>
    /// Subtracts with no floor: a balance of 2 minus 5 is saved as -3.
    /// </summary>
    public void Removehearts(int number)
    {
        AudioManager.Instance.PlayBtnSound();
        NoOfHearts = PlayerPrefs.GetInt("NoOfHearts", 8);
        NoOfHearts = NoOfHearts - number;
        PlayerPrefs.SetInt("NoOfHearts", NoOfHearts);
        PlayerPrefs.Save();
        heartsText.text = NoOfHearts.ToString();
    }

    public void PlayClickAudio()
    {
        AudioManager.Instance.PlayClickSound();
    }

    public void ShowBannerAtSplash()
    {
        AdManager.ShowBanner();
        GameControl.Instance.resetRewardvideoBtn();
        ShowNativeAdAtStart();
    }

    /// <summary>
    /// Shows the twoHeartsFB offer only while the one-time Facebook reward is unclaimed.
    /// </summary>
    public void CheckFB()
    {
        faceUsed = PlayerPrefs.GetInt("faceUsed", 0);
        if (faceUsed < 1)
        {
            twoHeartsFB.SetActive(true);
        }
        else
        {
            twoHeartsFB.SetActive(false);
        }        
    }
    /// <summary>
    /// Escape acts as "back": it closes the first open panel in the order below, and it quits only
    /// when none of them is open.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            bool soundPlayed = false;
            if (ShopCanvas.activeSelf == true)
            {

                // The shop is checked first because it can sit on top of the other panels.
                ShopCanvas.SetActive(false);
                soundPlayed = true;
            }
            else if (WatchedVideoPanel.activeSelf == true)
            {
                soundPlayed = true;
                AudioManager.Instance.PlayClickSound();
                // Escape on a reward panel goes through its close method, so the reward is still
                // paid.
                watchedVideoOnClose();
            }
            else if (SomethingWrong.activeSelf == true)
            {
                SomethingWrong.SetActive(false);
                soundPlayed = true;

            }
            else if (gameMenu.activeSelf == true)
            {

                GoHome();
                soundPlayed = true;
            }
            else if (ChapterEnd.activeSelf == true)
            {
                soundPlayed = true;
                AudioManager.Instance.PlayClickSound();
                FinishedChapteOnClose();
            }
            else if (BuyChapterForHearts.activeSelf == true)
            {
                BuyChapterForHearts.SetActive(false);
                soundPlayed = true;
                AudioManager.Instance.PlayClickSound();
                // Restores the chapter button's timer label that ShowBuyChapeterMenu took over.
                CloseChapterUnlockMenu();
            }            
            else if (optionsPanel.activeSelf == true)
            {
                optionsPanel.SetActive(false);
                GoHome();
                soundPlayed = true;
            }
            else if (settingsMenu.activeSelf == true)
            {
                settingsMenu.SetActive(false);
                SplashPanel.SetActive(true);
                GameControl.Instance.CloseFun();
                soundPlayed = true;
                ShowNativeAdAtStart();
            }
            else if (chapterMenu.activeSelf == true)
            {
                chapterMenu.SetActive(false);
                SplashPanel.SetActive(true);
                GameControl.Instance.CloseFun();
                soundPlayed = true;
                AdManager.ShowBanner();
                
            }
            else if (FacebookPanel.activeSelf == true)
            {
                GameControl.Instance.CloseFun();
                soundPlayed = true;
                AdManager.ShowBanner();
                DelayFBReward();
                ShowNativeAdAtStart();
            }            
            else if (DailyPanel.activeSelf == true)
            {
                soundPlayed = true;
                AudioManager.Instance.PlayClickSound();
                // Escape on the daily panel collects the day's reward rather than skipping it.
                CollectDailyReward();
            }
            else if (rateMenu.activeSelf == true)
            {
                rateMenu.SetActive(false);
                soundPlayed = true;
            }
            else
            {
                // Every earlier branch sets soundPlayed, so here it is always false and the app
                // quits.
                if (!soundPlayed)
                {
                    Application.Quit();
                }
            }
            PlayClickAudio();
        }
    }

    /// <summary>
    /// Timeline: the current passage hides and SceneEff shows; the interstitial is requested at 1.6
    /// s; HideSplashForAd runs at 1.7 s and schedules DeactivateSplash 1.7 s later, about 3.4 s in
    /// all. showingAd stays true until then.
    /// </summary>
    public void ShowSplashForAd()
    {
        showingAd = true;
        ChapterScript.currentPassage.gameObject.SetActive(false);
        SceneEff.SetActive(true);
        AudioManager.Instance.PlayHeartsSnd();
        Invoke("ShowAd", 1.6f);

        Invoke("HideSplashForAd", 1.7f);

    }

    void ShowAd()
    {
        AdManager.ShowInterstitial();
    }

    void HideSplashForAd()
    {
        RefScript.DoChange();
        Invoke("DeactivateSplash", 1.7f);
    }

    public void DeactivateSplash()
    {
        showingAd = false;
        if (SceneEff.activeSelf)
        {
            SceneEff.SetActive(false);           
        }
        // Any exception while reaching the first link, such as an empty linkRefs, is ignored so
        // the reward button reset below still runs.
        try
        {
            ChapterScript.currentPassage.linkRefs[0].SetActive(true);
        }
        catch (System.Exception)
        {

        }

        GameControl.Instance.resetRewardvideoBtn();
    }


    /// <summary>
    /// The banner and options panel go away at once. The game menu appears 2 s later through
    /// DelayStart.
    /// </summary>
    public void StartStory()
    {
        Invoke("DelayStart", 2.0f);   
        AdManager.HideBanner();

        optionsPanel.SetActive(false);
    }

    void DelayStart()
    {
        gameMenu.SetActive(true);
        chapterMenu.SetActive(false);
        mainMenu.SetActive(false);
        settingsMenu.SetActive(false);
    }

    /// <summary>
    /// Clears the three mask flags, shows an interstitial and returns to the chapter list, with
    /// mainMenu and chapterMenu both on. It closes the open chapter and room view and refreshes the
    /// chapter locks.
    /// </summary>
    public void GoHome()
    {
        PlayerPrefs.SetInt("Innamask", 0);
        PlayerPrefs.SetInt("Tommymask", 0);
        PlayerPrefs.SetInt("Lilymask", 0);
        AdManager.ShowInterstitial();
        Debug.Log("Interstitial GoHome");
        GameControl.Instance.resetRewardvideoBtn();
        gameMenu.SetActive(false);
        chapterMenu.SetActive(false);
        mainMenu.SetActive(true);
        settingsMenu.SetActive(false);
        GameControl.Instance.HideChangeRoom();
        ChapterControl.Instance.CloseChapter();
        AudioManager.Instance.PlayBookBGMusic();
        // Also saves the mask flags cleared at the top.
        PlayerPrefs.Save();
        chapterMenu.SetActive(true);
        optionsPanel.SetActive(false);
        // Each call can start another RefreshTimer while an earlier one is still running. All of
        // them use the same unlockTime, chapterOnTimerId and display fields.
        CheckUnlockedChapters();
        RefScript.currentActiveBg = string.Empty;
        RefScript.Instance.DeactivateAll();
        NativeADControl.ShowChaptersMenuNativeAD();
    }

    /// <summary>
    /// Setting "rated" to 1 makes Start skip the start counter and the rate prompt from then on.
    /// </summary>
    public void DontRateEverEverEverAgain()
    {
        PlayerPrefs.SetInt("rated", 1);
        PlayerPrefs.Save();
        rateMenu.SetActive(false);
    }

    /// <summary>
    /// Compares now with the saved "LastPlayDate" in whole 24-hour periods, not calendar days. For
    /// example, 23:00 then 01:00 the next morning is 2 hours, or 0 days, so nothing changes. 10:00
    /// Monday then 09:00 Wednesday is 1 day 23 h, or 1 day, so the streak advances. 48 hours or
    /// more, or a clock set back by a day or more, gives any other non-zero count and restarts at
    /// day 1.
    /// </summary>
    public void dayCheck()
    {
        string PlayerPrefDateName = "LastPlayDate";
        string previousPlayDate = PlayerPrefs.GetString(PlayerPrefDateName);

        if (string.IsNullOrEmpty(previousPlayDate))
        {
            // With no saved date, 1 January 1970 is used, so the first launch always takes the
            // restart branch and opens the panel on day 1.
            previousPlayDate = System.Convert.ToString(new System.DateTime(1970, 1, 1, 0, 0, 0), System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            previousPlayDate = PlayerPrefs.GetString(PlayerPrefDateName);
        }

        // Parsed with the invariant culture, the same culture used when the date is saved below.
        System.DateTime previousDateTime = System.Convert.ToDateTime(previousPlayDate, System.Globalization.CultureInfo.InvariantCulture);
        System.DateTime currDateTime = System.DateTime.Now;

        Debug.Log("LastDay: " + previousDateTime);
        Debug.Log("CurrDay: " + currDateTime);

        System.TimeSpan difference = currDateTime.Subtract(previousDateTime);
        //Day has changed, set new Dateime to PlayerPrefs
        if (difference.Days != 0)
        {
            // Exactly one whole period has passed, so the streak advances.
            if (difference.Days == 1)
            {
                totalDaysPlayed++;
                dayOutOfSeven = PlayerPrefs.GetInt("redniDan", 0);
                // The cycle wraps. A stored 7 becomes 0 and then 1 after the increment below,
                // while a stored 3 becomes 4.
                if (dayOutOfSeven >= 7)
                {
                    dayOutOfSeven = 0;
                    dailyRewButtons[dayOutOfSeven].transform.GetChild(3).gameObject.SetActive(false);

                }
                dayOutOfSeven++;
                // On day 7, child 4 of the last button is switched on.
                if (dayOutOfSeven == 7)
                {
                    dailyRewButtons[dayOutOfSeven - 1].transform.GetChild(4).gameObject.SetActive(true);
                }

                PlayerPrefs.SetInt("redniDan", dayOutOfSeven); PlayerPrefs.Save();

                // The date is written and read back in the invariant culture, so a change of the
                // device's language or region does not break the next parse.
                string currDay = System.Convert.ToString(currDateTime, System.Globalization.CultureInfo.InvariantCulture);
                // The date is saved only when a reward is granted, so the next 24-hour window is
                // counted from that moment, not from the latest launch.
                PlayerPrefs.SetString(PlayerPrefDateName, currDay);

                SplashPanel.SetActive(false);
                DailyPanel.SetActive(true);

                // Leaves every button dimmed to blackC except the current day, which turns white
                // and plays "btnZoom". Check marks are on only for earlier days. This assumes at
                // least dayOutOfSeven buttons, seven for a full week.
                for (int i = 0; i < dailyRewButtons.Length; i++)
                {
                    dailyRewButtons[i].GetComponent<Image>().color = blackC;
                    dailyRewButtons[dayOutOfSeven - 1].transform.GetChild(2).gameObject.SetActive(false);
                    dailyRewButtons[i].transform.GetChild(3).gameObject.SetActive(false);
                    dailyRewButtons[dayOutOfSeven - 1].GetComponent<Image>().color = Color.white;
                    dailyRewButtons[dayOutOfSeven - 1].GetComponent<Animator>().Play("btnZoom");

                    if (dayOutOfSeven > 1)
                    {
                        for (int j = 0; j < dayOutOfSeven - 1; j++)
                        {
                            dailyRewButtons[j].transform.GetChild(3).gameObject.SetActive(true);
                        }
                    }
                }
            }
            else
            {
                // Restart branch: first launch, a gap of two or more periods, or a clock moved
                // back.
                totalDaysPlayed = 0;
                dayOutOfSeven = 1;
                PlayerPrefs.SetInt("redniDan", dayOutOfSeven); PlayerPrefs.Save();

                string currDay = System.Convert.ToString(currDateTime, System.Globalization.CultureInfo.InvariantCulture);
                PlayerPrefs.SetString(PlayerPrefDateName, currDay);

                SplashPanel.SetActive(false);
                DailyPanel.SetActive(true);

                for (int i = 0; i < dailyRewButtons.Length; i++)
                {
                    dailyRewButtons[i].GetComponent<Image>().color = blackC;
                    dailyRewButtons[i].transform.GetChild(3).gameObject.SetActive(false);
                    dailyRewButtons[dayOutOfSeven - 1].transform.GetChild(4).gameObject.SetActive(false);
                    dailyRewButtons[dayOutOfSeven - 1].GetComponent<Image>().color = Color.white;
                    dailyRewButtons[dayOutOfSeven - 1].GetComponent<Animator>().Play("btnZoom");
                }
            }
        }
        else
        {
            // Same 24-hour window: no reward, the panel stays closed and the buttons from index 1
            // are set to white.
            DailyPanel.SetActive(false);

            for (int i = 1; i < dailyRewButtons.Length; i++)
            {
                dailyRewButtons[dayOutOfSeven].transform.GetChild(2).gameObject.SetActive(false);
                dailyRewButtons[i].GetComponent<Image>().color = Color.white;
            }
        }
    }
    // DAILY REWARD REWARD REWARD
    public void CollectDailyReward()
    {
        // Reloads the saved day, so the coroutine pays the stored streak position whichever branch
        // dayCheck took.
        if (corStarted == false)
        {
            corStarted = true;
            dayOutOfSeven = PlayerPrefs.GetInt("redniDan", 0);
            StartCoroutine("dailyDelayEF");
            AudioManager.Instance.PlayClickSound();
        }
    }

    /// <summary>
    /// Pays dayOutOfSeven hearts: day 1 gives 1, day 7 gives 7, and a full week gives 1+2+...+7 =
    /// 28. Day 7 first plays the gift animation and waits an extra 0.4 s. The day's check mark
    /// fills before the panel closes and SplashPanel returns.
    /// </summary>
    IEnumerator dailyDelayEF()
    {
        if (dayOutOfSeven == 7)
        {
            dailyRewButtons[dayOutOfSeven - 1].transform.GetChild(1).GetComponent<Animator>().Play("giftAnim");
            Debug.Log("Jel ide poklon animacija");
            yield return new WaitForSeconds(0.4f);
            AudioManager.Instance.PlayBtnSound();
        }
        particleHeart.SetActive(false);
        particleHeart.SetActive(true);
        Debug.Log("Srce ide gore");
        yield return new WaitForSeconds(1.6f);
        dailyRewButtons[dayOutOfSeven - 1].transform.GetChild(3).gameObject.SetActive(true);
        dailyRewButtons[dayOutOfSeven - 1].transform.GetChild(3).gameObject.GetComponent<Animator>().Play("checkFillAnim");
        Debug.Log("checkFillAnim");
        AudioManager.Instance.PlayBtnSound();
        yield return oneSecond;
        DailyPanel.SetActive(false);
        pickUpHeart.SetActive(true);
        AddheartsShop(dayOutOfSeven);
        heartsText.GetComponent<Animator>().Play("coinTextAnim");
        corStarted = false;
        AudioManager.Instance.PlayCloseSound();
        Debug.Log("coinTextAnim i gasi panel");
        particleHeart.SetActive(false);
        corStarted = false;
        SplashPanel.SetActive(true);
    }


    // Chapter unlocks and time unlock coroutines

    public void CheckUnlockedChapters()
    {
        // Copies the saved language choice into ChapterControl before the buttons are set up.
        ChapterControl.Instance.lngFlag = PlayerPrefs.GetString("whichLang");
        Debug.Log("CHECKIGN CHAPTERS");
        // Starts at 1, so button 0 keeps whatever state the scene gives it.
        for (int i = 1; i < chapterButtons.Length; i++)
        {
            // A chapter marked unlocked must already have "chapterUnlockTime" saved by
            // SetChapterUnlockTime, because the empty string of a missing key does not parse as an
            // Int64.
            if (PlayerPrefs.GetInt("chapterUnlocked" + i) == 1)
            {
				chapterButtons[i].interactable = true;
                chapterButtons[i].transform.GetChild(2).gameObject.SetActive(false);
                // The stored value is a DateTime.ToBinary string, written by SetChapterUnlockTime.
                // Only a chapter whose countdown starts below sets the shared unlockTime that
                // RefreshTimer counts down to.
                System.DateTime chapterUnlockTime = System.DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString("chapterUnlockTime" + i)));
                Debug.Log("CHECKIGN CHAPTERS2");
                // Countdown over: the timer parts are hidden and the chapter is saved as bought,
                // so later checks take the bought path.
                if (System.DateTime.Now > chapterUnlockTime)
                {
                    chapterButtons[i].transform.GetChild(4).gameObject.SetActive(false);
                    chapterButtons[i].transform.GetChild(6).gameObject.SetActive(false);
                    chapterButtons[i].transform.GetChild(3).gameObject.SetActive(false);
                    chapterButtons[i].transform.GetChild(5).gameObject.SetActive(false);
                    PlayerPrefs.SetInt("chapterBought" + i, 1);
                    PlayerPrefs.Save();
                    PlayerPrefs.SetInt("hasActiveTimer", 0);
                }
                else
                {
                    Debug.Log("CHECKIGN CHAPTERS4");
                    // Still counting down and not bought: the timer, price and related children
                    // are shown and RefreshTimer is started for this chapter.
                    if (PlayerPrefs.GetInt("chapterBought" + i) == 0)
                    {
                        Debug.Log("CHECKIGN CHAPTER5");
                        chapterButtons[i].transform.GetChild(4).gameObject.SetActive(true);
                        chapterButtons[i].transform.GetChild(6).gameObject.SetActive(true);
                        chapterButtons[i].transform.GetChild(3).gameObject.SetActive(true);
                        chapterButtons[i].transform.GetChild(5).gameObject.SetActive(true);
                        // Child 4 holds the countdown text. RefreshTimer fills child 6 with the
                        // price.
                        timerDisplayToUpdate = chapterButtons[i].transform.GetChild(4).GetComponent<Text>();
                        chapterOnTimerId = i;
                        unlockTime = chapterUnlockTime;
                        StartCoroutine(RefreshTimer());
                    }
                    else
                    {
                        chapterButtons[i].transform.GetChild(4).gameObject.SetActive(false);
                        chapterButtons[i].transform.GetChild(6).gameObject.SetActive(false);
                        chapterButtons[i].transform.GetChild(3).gameObject.SetActive(false);
                        chapterButtons[i].transform.GetChild(5).gameObject.SetActive(false);
                        Debug.Log("CHECKIGN CHAPTERS6");
                    }
                }
            }
            else
            {
                // Locked chapter: the button cannot be clicked, child 2 is shown and all timer
                // parts are hidden.
                chapterButtons[i].interactable = false;
                chapterButtons[i].transform.GetChild(2).gameObject.SetActive(true);
                chapterButtons[i].transform.GetChild(4).gameObject.SetActive(false);
                chapterButtons[i].transform.GetChild(6).gameObject.SetActive(false);
                chapterButtons[i].transform.GetChild(3).gameObject.SetActive(false);
                chapterButtons[i].transform.GetChild(5).gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Only the first call per chapter saves a time, so calling it again does not restart the
    /// twelve hours. For example, a first call at 20:15:30 sets the unlock to 08:15:30 the next day
    /// and also saves that day name and hour, minute and second separately.
    /// </summary>
    public void SetChapterUnlockTime(int chapterID)
    {
        if (!PlayerPrefs.HasKey("chapterUnlockTime" + chapterID.ToString()))
        {
            System.DateTime chapterTime = System.DateTime.Now + twelveHours;
            // ToBinary keeps the DateTime's Kind, so DateTime.FromBinary in CheckUnlockedChapters
            // restores the same local time.
            PlayerPrefs.SetString("chapterUnlockTime" + chapterID.ToString(), chapterTime.ToBinary().ToString());
            PlayerPrefs.SetString("dayUnlock", chapterTime.DayOfWeek.ToString());
            PlayerPrefs.SetInt("hourUnlock", chapterTime.Hour);
            PlayerPrefs.SetInt("minuteUnlock", chapterTime.Minute);
            PlayerPrefs.SetInt("secondUnlock", chapterTime.Second);
            PlayerPrefs.SetInt("hasActiveTimer", 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Ticks once a second, writing the remaining time as HH:MM:SS. For example, 3 h 5 min 9 s
    /// shows "03:05:09". Once the unlock time has passed, it hides the timer parts, saves the
    /// chapter as bought and ends the loop after one more wait.
    /// </summary>
    IEnumerator RefreshTimer()
    {
        refresh = true;
        // The price shown comes from ChapterControl.chapterPrices at the chapter's own index.
        chapterButtons[chapterOnTimerId].transform.GetChild(6).GetComponent<Text>().text = ChapterControl.Instance.chapterPrices[chapterOnTimerId].ToString();
        while (refresh)
        {
            remainingTime = unlockTime.Subtract(System.DateTime.Now);
            timerDisplayToUpdate.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
            if (System.DateTime.Now > unlockTime)
            {
                chapterButtons[chapterOnTimerId].transform.GetChild(4).gameObject.SetActive(false);
                chapterButtons[chapterOnTimerId].transform.GetChild(6).gameObject.SetActive(false);
                chapterButtons[chapterOnTimerId].transform.GetChild(3).gameObject.SetActive(false);
                chapterButtons[chapterOnTimerId].transform.GetChild(5).gameObject.SetActive(false);
                refresh = false;
                PlayerPrefs.SetInt("chapterBought" + chapterOnTimerId, 1);
                PlayerPrefs.Save();
                PlayerPrefs.SetInt("hasActiveTimer", 0);
            }
            yield return oneSecond;
        }
    }

    /// <summary>
    /// The stored price is shown in the buy panel.
    /// </summary>
    public void ShowBuyChapeterMenu(int price)
    {
        BuyChapterForHearts.SetActive(true);
        chapterPrice.text = price.ToString();
        // The running timer now writes into the buy panel. The chapter button's label is kept in
        // chapterTimerDisplay and put back by CloseChapterUnlockMenu.
        chapterTimerDisplay = timerDisplayToUpdate;
        timerDisplayToUpdate = buyChapterTimerDisplay;
    }

    /// <summary>
    /// Must follow ShowBuyChapeterMenu, which fills chapterTimerDisplay. Before that call the field
    /// is null, and the timer would then be given a null label.
    /// </summary>
    public void CloseChapterUnlockMenu()
    {
        timerDisplayToUpdate = chapterTimerDisplay;
        BuyChapterForHearts.SetActive(false);
    }
}
