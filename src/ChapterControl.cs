/*
 * Starts, resumes, buys and closes story chapters from the main menu. StartChapter reads the saved
 * last passage and computes the heart price, then opens the continue panel, the buy menu or a
 * fresh start. ContinueChapter and StartOverChapter load the localized chapter prefab, or use a
 * scene object named JsonParserScript.chapterName, then hand off to MainMenuScript.StartStory and
 * show an interstitial. The static currentChapterID and cena are set by StartChapter, so it must
 * run before unlockChapterForHearts or either loader.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChapterControl : MonoBehaviour
{

    /// <summary>
    /// Set in OnEnable, so the most recently enabled component wins.
    /// </summary>
    public static ChapterControl Instance;
    public Sprite[] chapterIcons;
    GameObject currentChapter;
    public int[] chapterPrices;
    public string lastPassage;
    public static int currentChapterID;
    /// <summary>
    /// Heart price of the current chapter, derived in StartChapter.
    /// </summary>
    public static int cena;

    public String lngFlag;

    private void OnEnable()
    {
        Instance = this;
    }

    public void StartChapter(int id)
    {
        currentChapterID = id;
        lastPassage = PlayerPrefs.GetString("lastPlayedPassage" + currentChapterID);

        // Example: id 1 costs 10 hearts and id 4 costs 19.
        cena = (currentChapterID - 1) * 3 + 10;

        MainMenuScript.Instance.finger.SetActive(false);
        
        // An empty value, "chapterend" or "Start" means there is no passage to resume.
        if (!string.IsNullOrEmpty(lastPassage) &&
            lastPassage != "chapterend" &&
            lastPassage != "Start")
        {
            // chapterIcons is indexed by id, so it needs at least id+1 entries.
            MainMenuScript.Instance.chapIconDisplay.sprite = chapterIcons[id];
            MainMenuScript.Instance.optionsPanel.SetActive(true);
            Debug.Log("Iznad");
        }
        else
        {
            // Chapter 0 skips the lock and purchase checks and always starts over.
            if (currentChapterID > 0)
            {
                if (PlayerPrefs.GetInt("chapterUnlocked" + currentChapterID) == 1)
                {
                    // An unlocked chapter that was never bought still opens the buy menu.
                    if (PlayerPrefs.GetInt("chapterBought" + currentChapterID) <= 0)                    {
                        MainMenuScript.Instance.ShowBuyChapeterMenu(cena);
                    }
                    else
                    {
                        StartOverChapter();
                        Debug.Log("StartOverChapter");
                    }                    
                }
                else
                {
                    Debug.Log("zakljucano");
                    MainMenuScript.Instance.ShowBuyChapeterMenu(cena);
                }
            }
            else
            {
                StartOverChapter();
            }
        }
        AdManager.HideBanner();
    }

    public void unlockChapterForHearts()
    {

        // With too few hearts, the shop opens instead and nothing is saved.
        if (MainMenuScript.NoOfHearts >= cena)
        {
            MainMenuScript.Instance.Removehearts(cena);
            MainMenuScript.Instance.BuyChapterForHearts.SetActive(false);
            // Both keys are set so that the next StartChapter for this id goes straight to
            // StartOverChapter.
            PlayerPrefs.SetInt("chapterUnlocked" + currentChapterID, 1);
            PlayerPrefs.SetInt("chapterBought" + currentChapterID, 1);
            PlayerPrefs.Save();

            MainMenuScript.Instance.CheckUnlockedChapters();
        }
        else
        {
            AudioManager.Instance.PlayClickSound();
            MainMenuScript.Instance.ShopCanvas.SetActive(true);
        }

    }

    

    public void ContinueChapter()
    {
        
        try
        {
            
            // Resource ids are one-based: chapter id 0 with lngFlag "en" loads
            // "Chapters/local_en/enChapter1".
            string filename =
            "Chapters/local_" + lngFlag + "/" + lngFlag + "Chapter" +
            (currentChapterID + 1);

            GameObject chapterPrefab = (GameObject)Resources.Load(filename, typeof(GameObject));
            // If no prefab is found, Resources.Load returns null and Instantiate throws, which
            // sends control to the catch fallback.
            currentChapter = Instantiate(chapterPrefab);
            currentChapter.GetComponent<Canvas>().worldCamera = Camera.main;
            currentChapter.GetComponent<Canvas>().planeDistance = 1;
            currentChapter.GetComponent<ChapterScript>().ContinueChapter(lastPassage);
        }
        catch (Exception e)
        {
            Debug.Log(e);            
            // With no chapter in Resources, the chapter imported under JsonParserScript.chapterName
            // is played instead, and the story still starts below.
            currentChapter = GameObject.Find(JsonParserScript.chapterName);
            currentChapter.GetComponent<ChapterScript>().ContinueChapter(lastPassage);
        }
        AdManager.HideBanner();
        MainMenuScript.Instance.StartStory();

        AdManager.ShowInterstitial();
            
        GameControl.Instance.resetRewardvideoBtn();

        
    }

    public void StartOverChapter()
    {
        // Each character tracker is reset so that choices from an earlier playthrough do not carry
        // into the restart.
        GameControl.Instance.innaChange.Reset();
        GameControl.Instance.lilyChange.Reset();
        GameControl.Instance.tommyChange.Reset();
        GameControl.Instance.bobChange.Reset();
        try

        {
            string filename =
            "Chapters/local_" + lngFlag + "/" + lngFlag + "Chapter" +
           (currentChapterID + 1);

            Debug.Log(filename);

            GameObject chapterPrefab = (GameObject)Resources.Load(filename, typeof(GameObject));

            currentChapter = Instantiate(chapterPrefab);
            currentChapter.GetComponent<Canvas>().worldCamera = Camera.main;
            currentChapter.GetComponent<Canvas>().planeDistance = 1;

            currentChapter.GetComponent<ChapterScript>().StartOver();

        }
        catch (Exception e)
        {
            Debug.Log(e);          
            currentChapter = GameObject.Find(JsonParserScript.chapterName);
            currentChapter.GetComponent<ChapterScript>().StartOver();
        }
        MainMenuScript.Instance.StartStory();

        AdManager.ShowInterstitial();
        AdManager.HideBanner();
        
        GameControl.Instance.resetRewardvideoBtn();
        
    }
    
    public void CloseChapter()
    {
        // Destroys whichever object the last load stored, whether it was instantiated or found by
        // name.
        Destroy(currentChapter);
    }
}
