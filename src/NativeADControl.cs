/*
 * Connects the native ad held by the Android activity to a fixed set of NativeADUnit panels. Awake
 * copies the inspector panel references into statics, makes sure a NativeAds folder exists under
 * persistentDataPath and hands its path to the activity. On the first Awake of the run it also
 * asks for an ad. GetNativeAdContent takes "headline*action", and FetchImage reads
 * mainImageNativeAd.png into one shared sprite. Show methods fill panels only while
 * IsNativeAdLoaded is true and hide them otherwise. The chapter methods and ClickOnNativeAd set
 * the Interstitial and Download objects on MainMenuScript opposite to the chapter panels.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;

public class NativeADControl : MonoBehaviour
{

    /// <summary>
    /// Looked up once in Awake and kept for the app's lifetime. They stay null in the editor, and
    /// each use sits behind an isEditor check.
    /// </summary>
    private static AndroidJavaClass cls_UnityPlayer;
    private static AndroidJavaObject obj_Activity;
    /// <summary>
    /// Per instance, while the ad references are static; FetchImage reads this one.
    /// </summary>
    private string nativeAdsPath;

    [Header("NativeAds")]
    public NativeADUnit _mainMenuAd;
    public NativeADUnit _settingsMenuAd;
    public NativeADUnit _shopMenuAd;
    public NativeADUnit _chaptersMenuAd;
    public NativeADUnit _chaptersMenuAd2;
    public NativeADUnit _chaptersMenuAd3;
    public NativeADUnit _chaptersMenuAd4;
    public NativeADUnit _chaptersMenuAd5;
    public NativeADUnit _chaptersMenuAd6;
    public NativeADUnit _chaptersMenuAd7;
    public NativeADUnit _chaptersMenuAd8;
    public NativeADUnit _chaptersMenuAd9;

    /// <summary>
    /// Static copies of the inspector fields so the static methods can reach them. Each Awake
    /// overwrites them, so they point at the panels of the instance that woke last. Until an Awake
    /// has run they are null, and the Show and Hide methods throw.
    /// </summary>
    private static NativeADUnit mainMenuAd;
    private static NativeADUnit settingsMenuAd;
    private static NativeADUnit shopMenuAd;
    private static NativeADUnit chaptersMenuAd;
    private static NativeADUnit chaptersMenuAd2;
    private static NativeADUnit chaptersMenuAd3;
    private static NativeADUnit chaptersMenuAd4;
    private static NativeADUnit chaptersMenuAd5;
    private static NativeADUnit chaptersMenuAd6;
    private static NativeADUnit chaptersMenuAd7;
    private static NativeADUnit chaptersMenuAd8;
    private static NativeADUnit chaptersMenuAd9;
    /// <summary>
    /// Content of the current ad, shared by every panel: GetNativeAdContent and FetchImage set it,
    /// and the Show methods and PopulateAdOnRequest read it. Values stay from the previous ad until
    /// replaced.
    /// </summary>
    private static Sprite nativeAdTexture;
    private static string headlineContent;
    private static string callToActionContent;

    /// <summary>
    /// Static, so it survives scene loads: RefreshAd is requested only on the first Awake of the
    /// run, however often the object is recreated.
    /// </summary>
    private static bool isInited = false;

    /// <summary>
    /// Holds the last event name sent by ClickOnNativeAd.
    /// </summary>
    static string _event;

    private static readonly char[] splitChars = new[] { '*' };


    void Awake()
    {
       
        mainMenuAd = _mainMenuAd;
        settingsMenuAd = _settingsMenuAd;
        shopMenuAd = _shopMenuAd;
        chaptersMenuAd = _chaptersMenuAd;
        chaptersMenuAd2 = _chaptersMenuAd2;
        chaptersMenuAd3 = _chaptersMenuAd3;
        chaptersMenuAd4 = _chaptersMenuAd4;
        chaptersMenuAd5 = _chaptersMenuAd5;
        chaptersMenuAd6 = _chaptersMenuAd6;
        chaptersMenuAd7 = _chaptersMenuAd7;
        chaptersMenuAd8 = _chaptersMenuAd8;
        chaptersMenuAd9 = _chaptersMenuAd9;

        nativeAdsPath = Application.persistentDataPath + "/NativeAds";
       

        if (!Application.isEditor)
        {
            cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
        // CreateDirectory returns the existing persistentDataPath without error, and the NativeAds
        // folder is then added under it.
        if (!Directory.Exists(nativeAdsPath))
        {
            DirectoryInfo dir = Directory.CreateDirectory(Application.persistentDataPath);

            dir.CreateSubdirectory("NativeAds");
        }
        else
        {
           
        }
        if (!Application.isEditor)
        {
            // The activity gets the folder before the first refresh request below is sent.
            obj_Activity.Call("SetNativeAdsPath", nativeAdsPath);
        }
        if (!isInited)
        {
            isInited = true;
            RefreshAd();
        }
    }


    /// <summary>
    /// Copies the current shared content without checking whether an ad is loaded, and the sprite
    /// is null until the first image has been read. NativeADUnit calls this only after
    /// IsNativeAdLoaded returns true.
    /// </summary>
    public static void PopulateAdOnRequest(ref Image img, ref Text headline, ref Text action)
    {
        img.sprite = nativeAdTexture;
        headline.text = headlineContent;
        action.text = callToActionContent;
    }

	/// <summary>
	/// Only changes where later FetchImage calls look; it does not pass the path on to the
	/// activity.
	/// </summary>
	public void SetNativeAdsPath(string s)
	{
		nativeAdsPath = s;
	}

    /// <summary>
    /// Asked fresh from the activity on every call. In the editor it returns false, so every Show
    /// method there hides its panels.
    /// </summary>
    public static bool IsNativeAdLoaded()
    {
        if (!Application.isEditor)
        {
            return obj_Activity.Call<bool>("IsNativeAdLoaded");
        }
        return false;
    }

    /// <summary>
    /// Called by name from the host with "headline*action". An empty part stays in its place, so
    /// "*Install" gives an empty headline and the action "Install"; a missing action is empty.
    /// </summary>
    public void GetNativeAdContent(string content)
    {
        // A null content throws here, before any field changes. Parts after the second are
        // dropped, so "A*B*C" gives headline "A" and action "B".
        string[] s = content.Split(splitChars, System.StringSplitOptions.None);
        try
        {
            headlineContent = s[0];
        }
        catch { }
        try
        {
            callToActionContent = s[1];
        }
        catch { callToActionContent = ""; }
        try
        {
            // The text is in place before the image has loaded, so a panel shown in between gets
            // the new text with the previous sprite.
            StartCoroutine(FetchImage("mainImageNativeAd"));
        }
        catch { }
    }

    IEnumerator FetchImage(string imageName)
    {
        WWW www = new WWW("file:///" + nativeAdsPath + "/" + imageName + ".png");
        Debug.Log("trying location :"+www.url);
        // Resumes once the read has finished or failed.
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            // Pivot is at the center and 100 pixels map to one world unit. A failed load keeps the
            // previous sprite.
            // Each read of www.texture makes a new texture, so it is read once. The previous ad's
            // texture is released when the new one replaces it.
            Texture2D texture = www.texture;
            if (nativeAdTexture != null) Destroy(nativeAdTexture.texture);
            nativeAdTexture = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);
        }
        else
        {
            Debug.Log("ERROR LOADING IMAGE");
            Debug.Log(www.error);
        }
        // The request is disposed on both paths, after the texture has been taken.
        www.Dispose();
    }

    /// <summary>
    /// Tells the activity through prikaziNativeP and hides all twelve panels. It then turns the
    /// nine Interstitial and nine Download objects back on and logs the click. A null panel or
    /// MainMenuScript reference throws partway and skips the rest.
    /// </summary>
    public static void ClickOnNativeAd()
    {
        Debug.Log("UnityClickOnAd");
        if (!Application.isEditor)
        {
            obj_Activity.Call("prikaziNativeP");
        }
        mainMenuAd.DeactivateAd();
        settingsMenuAd.DeactivateAd();
        shopMenuAd.DeactivateAd();
        chaptersMenuAd.DeactivateAd();
        chaptersMenuAd2.DeactivateAd();
        chaptersMenuAd3.DeactivateAd();
        chaptersMenuAd4.DeactivateAd();
        chaptersMenuAd5.DeactivateAd();
        chaptersMenuAd6.DeactivateAd();
        chaptersMenuAd7.DeactivateAd();
        chaptersMenuAd8.DeactivateAd();
        chaptersMenuAd9.DeactivateAd();
        MainMenuScript.Instance.Interstitial1.SetActive(true);
        MainMenuScript.Instance.Interstitial2.SetActive(true);
        MainMenuScript.Instance.Interstitial3.SetActive(true);
        MainMenuScript.Instance.Interstitial4.SetActive(true);
        MainMenuScript.Instance.Interstitial5.SetActive(true);
        MainMenuScript.Instance.Interstitial6.SetActive(true);
        MainMenuScript.Instance.Interstitial7.SetActive(true);
        MainMenuScript.Instance.Interstitial8.SetActive(true);
        MainMenuScript.Instance.Interstitial9.SetActive(true);
        MainMenuScript.Instance.Download1.SetActive(true);
        MainMenuScript.Instance.Download2.SetActive(true);
        MainMenuScript.Instance.Download3.SetActive(true);
        MainMenuScript.Instance.Download4.SetActive(true);
        MainMenuScript.Instance.Download5.SetActive(true);
        MainMenuScript.Instance.Download6.SetActive(true);
        MainMenuScript.Instance.Download7.SetActive(true);
        MainMenuScript.Instance.Download8.SetActive(true);
        MainMenuScript.Instance.Download9.SetActive(true);

        _event = "ClickOnNativeAd";
        // FlurrySingle logs the name as well, so it appears twice in the console.
        AdManager.FlurrySingle(_event);
        
        Debug.Log(_event);
    }



    /// <summary>
    /// Only sends the request; nothing here waits for or reads a result.
    /// </summary>
    public void RefreshAd()
    {
        Debug.Log("RefreshAD");
        if (!Application.isEditor)
        {
            obj_Activity.Call("refresh_Native_AdMob");
        }
    }

    /// <summary>
    /// Leaves the headline, action and sprite held here unchanged.
    /// </summary>
    public void DeleteNativeAdContentFromMemory()
    {
        if (!Application.isEditor)
        {
            obj_Activity.Call("DeleteNativeAdsContent");
        }
    }

    /// <summary>
    /// Shared by every panel's info button through NativeADUnit.AdInfo.
    /// </summary>
    public static void AdInfo()
    {
        Application.OpenURL("https://support.google.com/adsense/troubleshooter/1631343");
    }

    /// <summary>
    /// Fills the panel from the shared content when an ad is reported loaded and hides it
    /// otherwise; the settings and shop methods repeat this for their own panels.
    /// </summary>
    public static void ShowMainMenuNativeAD()
    {
        if (IsNativeAdLoaded())
        {
            mainMenuAd.ShowAd(nativeAdTexture, headlineContent, callToActionContent);
        }
        else
        {
            mainMenuAd.DeactivateAd();
        }
    }
    public static void HideMainMenuNativeAD()
    {
        mainMenuAd.DeactivateAd();
    }

    public static void ShowSettingsMenuNativeAD()
    {
        if (IsNativeAdLoaded())
        {
            settingsMenuAd.ShowAd(nativeAdTexture, headlineContent, callToActionContent);
        }
        else
        {
            settingsMenuAd.DeactivateAd();
        }
    }

    public static void ShowShopMenuNativeAD()
    {
        if (IsNativeAdLoaded())
        {
            shopMenuAd.ShowAd(nativeAdTexture, headlineContent, callToActionContent);
        }
        else
        {
            shopMenuAd.DeactivateAd();
        }
    }

    public static void HideShopNativeAD()
    {
        shopMenuAd.DeactivateAd();
    }

    

    /// <summary>
    /// The nine chapter panels and the eighteen Interstitial and Download objects swap places. With
    /// an ad loaded, all panels show the same content and those objects turn off; otherwise the
    /// panels hide and the objects turn on. The first panel's GameObject is returned in both cases,
    /// even when just deactivated.
    /// </summary>
    public static GameObject ShowChaptersMenuNativeAD()
    {
        if (IsNativeAdLoaded())
        {
            chaptersMenuAd.ShowAd(nativeAdTexture, headlineContent, callToActionContent);
            chaptersMenuAd2.ShowAd(nativeAdTexture, headlineContent, callToActionContent);
            chaptersMenuAd3.ShowAd(nativeAdTexture, headlineContent, callToActionContent);
            chaptersMenuAd4.ShowAd(nativeAdTexture, headlineContent, callToActionContent);
            chaptersMenuAd5.ShowAd(nativeAdTexture, headlineContent, callToActionContent);
            chaptersMenuAd6.ShowAd(nativeAdTexture, headlineContent, callToActionContent);
            chaptersMenuAd7.ShowAd(nativeAdTexture, headlineContent, callToActionContent);
            chaptersMenuAd8.ShowAd(nativeAdTexture, headlineContent, callToActionContent);
            chaptersMenuAd9.ShowAd(nativeAdTexture, headlineContent, callToActionContent);
            MainMenuScript.Instance.Interstitial1.SetActive(false);
            MainMenuScript.Instance.Interstitial2.SetActive(false);
            MainMenuScript.Instance.Interstitial3.SetActive(false);
            MainMenuScript.Instance.Interstitial4.SetActive(false);
            MainMenuScript.Instance.Interstitial5.SetActive(false);
            MainMenuScript.Instance.Interstitial6.SetActive(false);
            MainMenuScript.Instance.Interstitial7.SetActive(false);
            MainMenuScript.Instance.Interstitial8.SetActive(false);
            MainMenuScript.Instance.Interstitial9.SetActive(false);
            MainMenuScript.Instance.Download1.SetActive(false);
            MainMenuScript.Instance.Download2.SetActive(false);
            MainMenuScript.Instance.Download3.SetActive(false);
            MainMenuScript.Instance.Download4.SetActive(false);
            MainMenuScript.Instance.Download5.SetActive(false);
            MainMenuScript.Instance.Download6.SetActive(false);
            MainMenuScript.Instance.Download7.SetActive(false);
            MainMenuScript.Instance.Download8.SetActive(false);
            MainMenuScript.Instance.Download9.SetActive(false);
        }
        else
        {
            chaptersMenuAd.DeactivateAd();
            chaptersMenuAd2.DeactivateAd();
            chaptersMenuAd3.DeactivateAd();
            chaptersMenuAd4.DeactivateAd();
            chaptersMenuAd5.DeactivateAd();
            chaptersMenuAd6.DeactivateAd();
            chaptersMenuAd7.DeactivateAd();
            chaptersMenuAd8.DeactivateAd();
            chaptersMenuAd9.DeactivateAd();
            MainMenuScript.Instance.Interstitial1.SetActive(true);
            MainMenuScript.Instance.Interstitial2.SetActive(true);
            MainMenuScript.Instance.Interstitial3.SetActive(true);
            MainMenuScript.Instance.Interstitial4.SetActive(true);
            MainMenuScript.Instance.Interstitial5.SetActive(true);
            MainMenuScript.Instance.Interstitial6.SetActive(true);
            MainMenuScript.Instance.Interstitial7.SetActive(true);
            MainMenuScript.Instance.Interstitial8.SetActive(true);
            MainMenuScript.Instance.Interstitial9.SetActive(true);
            MainMenuScript.Instance.Download1.SetActive(true);
            MainMenuScript.Instance.Download2.SetActive(true);
            MainMenuScript.Instance.Download3.SetActive(true);
            MainMenuScript.Instance.Download4.SetActive(true);
            MainMenuScript.Instance.Download5.SetActive(true);
            MainMenuScript.Instance.Download6.SetActive(true);
            MainMenuScript.Instance.Download7.SetActive(true);
            MainMenuScript.Instance.Download8.SetActive(true);
            MainMenuScript.Instance.Download9.SetActive(true);
        }
        return chaptersMenuAd.gameObject;
    }

    /// <summary>
    /// Same result as the not-loaded branch of ShowChaptersMenuNativeAD, without asking the
    /// activity.
    /// </summary>
    public static void HideChaptersMenuNativeAD()
    {
        chaptersMenuAd.DeactivateAd();
        chaptersMenuAd2.DeactivateAd();
        chaptersMenuAd3.DeactivateAd();
        chaptersMenuAd4.DeactivateAd();
        chaptersMenuAd5.DeactivateAd();
        chaptersMenuAd6.DeactivateAd();
        chaptersMenuAd7.DeactivateAd();
        chaptersMenuAd8.DeactivateAd();
        chaptersMenuAd9.DeactivateAd();
        MainMenuScript.Instance.Interstitial1.SetActive(true);
        MainMenuScript.Instance.Interstitial2.SetActive(true);
        MainMenuScript.Instance.Interstitial3.SetActive(true);
        MainMenuScript.Instance.Interstitial4.SetActive(true);
        MainMenuScript.Instance.Interstitial5.SetActive(true);
        MainMenuScript.Instance.Interstitial6.SetActive(true);
        MainMenuScript.Instance.Interstitial7.SetActive(true);
        MainMenuScript.Instance.Interstitial8.SetActive(true);
        MainMenuScript.Instance.Interstitial9.SetActive(true);
        MainMenuScript.Instance.Download1.SetActive(true);
        MainMenuScript.Instance.Download2.SetActive(true);
        MainMenuScript.Instance.Download3.SetActive(true);
        MainMenuScript.Instance.Download4.SetActive(true);
        MainMenuScript.Instance.Download5.SetActive(true);
        MainMenuScript.Instance.Download6.SetActive(true);
        MainMenuScript.Instance.Download7.SetActive(true);
        MainMenuScript.Instance.Download8.SetActive(true);
        MainMenuScript.Instance.Download9.SetActive(true);
    }

}
