/*
 * One ad panel: ShowAd fills and activates it, and a click goes through
 * NativeADControl.ClickOnNativeAd and hides it. With autoRefresh set, it then checks every two
 * seconds for a new ad to show.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class NativeADUnit : MonoBehaviour {

    public bool autoRefresh = false;
    public Image nativeAdTexture;
    public Text headlineContent;
    public Text callToActionContent;

    public GameObject rootObject;

    public void ShowAd(Sprite contentImg, string header, string callToAction)
    {
        nativeAdTexture.sprite = contentImg;
        nativeAdTexture.preserveAspect = true;
        headlineContent.text = header;
        callToActionContent.text = callToAction;
        this.gameObject.SetActive(true);
    }

    public void AdOnClick()
    {
        NativeADControl.ClickOnNativeAd();
        // Deactivating first cancels any older check, so the one scheduled below is the only one
        // pending.
        DeactivateAd();
        if (autoRefresh)
        { 
            Invoke("DoCheckup", 2f);
        }
    }

    public void AdInfo()
    {
        NativeADControl.AdInfo();
    }

    public void DeactivateAd()
    {
        this.gameObject.SetActive(false);
        CancelInvoke("DoCheckup");
    }

    /// <summary>
    /// Keeps rescheduling itself while no ad is loaded and rootObject stays active; it stops once
    /// the ad is shown or rootObject is inactive.
    /// </summary>
    private void DoCheckup()
    {
        if (NativeADControl.IsNativeAdLoaded())
        {
            NativeADControl.PopulateAdOnRequest(ref nativeAdTexture, ref headlineContent, ref callToActionContent);
            this.gameObject.SetActive(true);
        }
        else if (rootObject.activeSelf)
        {
            Invoke("DoCheckup", 2f);
        }
    }

}
