/*
 * Coordinates the main screens: opening the book, reward-video and native-ad buttons, button
 * sounds, and the wardrobe ("change room") with its saved outfit choices. ShowChangeRoom picks the
 * wardrobe of whichever character is active and publishes it in the static currentChange,
 * ChangeMenuItemSwap edits that wardrobe, and ContinueStory saves the indices to PlayerPrefs
 * before resuming the stored passage. Instance is assigned in Start, so other scripts must not
 * reach it before Start has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameControl : MonoBehaviour {

	public static GameControl Instance;

    /// <summary>
    /// Shared with ChangeMenuItemSwap; set only by ShowChangeRoom and null until it first finds an
    /// active character.
    /// </summary>
    public static WardrobeChangeCharacter currentChange;

    public WardrobeChangeCharacter innaChange, tommyChange, lilyChange, bobChange;

	public Image[] imagesToRecolor;

	public Material _dressMat;

	public CharacterScript mainChar;

	/// <summary>
	/// Loaded from the generic keys in Start; lipsID is the only one of these written back per
	/// character by SaveLastUsedItem.
	/// </summary>
	private int hairID;

	private int lipsID;

	private int outfitID;

	private int dressesinnaID;

	public GameObject BookPanel, SettingsPanel, SplashPanel;

	public GameObject heartsparticle;

	public Color maleWardrobeColor, femaleWardrobeColor;

	public GameObject RewardVideoBtn;
	public GameObject RewardVideoBtnShop;

	public GameObject rewardFrame;

	public GameObject changeRoom;


	/// <summary>
	/// Not assigned a passage in this class; ContinueStory resumes from it and then clears it.
	/// </summary>
	[HideInInspector]
	public PassagScript nodeToContinueFromAfterChange;

	public void RecolorImagesOnWardrobeActivation(Color newColor)
	{
		for (int i = 0; i < imagesToRecolor.Length; i++)
		{
			imagesToRecolor [i].color = newColor;
		}
	}


	public void ChangeDressesInna()
	{
	}

	public void ClickFun()
	{
		AudioManager.Instance.PlayClickSound ();
	}

	public void CloseFun()
	{
		AudioManager.Instance.PlayCloseSound ();
	}

	public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }


	public void playBtnFun()
	{
		AudioManager.Instance.PlayBtnSound ();
	}

	public void Vibrate()
	{
		
		if (!Application.isEditor) {
			// Skipped in the editor; on device it calls a Java method named "Vibrate" on the
			// current Android activity, which must define it.
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("Vibrate", "");
				}
			}
		}
		
	}


	public void OpenBook()
	{
		AdManager.HideBanner ();
		heartsparticle.SetActive (true);
		StartCoroutine (openBook ());
	}

	/// <summary>
	/// After 1.2 s the splash is swapped for the book and music, the reward button is rechecked and
	/// the chapter native ad is shown; 1.5 s later the finger hint appears.
	/// </summary>
	IEnumerator openBook()
	{
		yield return new WaitForSeconds (1.2f);
		SplashPanel.SetActive (false);
		BookPanel.SetActive (true);
		heartsparticle.SetActive (false);
		AudioManager.Instance.PlayBookBGMusic ();
		resetRewardvideoBtn ();
		NativeADControl.ShowChaptersMenuNativeAD ();
		yield return new WaitForSeconds (1.5f);
		// GetInt returns 0 for a missing key, so the hint plays on the first opening only and is
		// then marked as shown.
		if (PlayerPrefs.GetInt ("showFinger") == 0) {
			MainMenuScript.Instance.finger.SetActive (true);
			MainMenuScript.Instance.finger.GetComponent<Animator> ().Play ("fingerAnim");
			PlayerPrefs.SetInt ("showFinger", 1);
			PlayerPrefs.Save ();
		} else {
			MainMenuScript.Instance.finger.SetActive (false);
		}
	}

	public void flipRightpage()
	{
		AutoFlip.Instance.FlipRightPage ();
	}


	public void ShowVideoForTwoHearts()
    {
		AdManager.ShowRewardVideo ();
		// Reward buttons are hidden at once so they can't be pressed twice while the video plays.
		RewardVideoBtn.SetActive (false);
		RewardVideoBtnShop.SetActive (false);
		rewardFrame.SetActive (false);
		// AddHearts is scheduled 1.1 s later by Invoke, without waiting on any result from
		// ShowRewardVideo in this method.
		MainMenuScript.Instance.Invoke ("AddHearts", 1.1f);
		if (MainMenuScript.Instance.ShopCanvas.activeInHierarchy) {
			NativeADControl.ShowShopMenuNativeAD ();
		}
    }

	public void resetRewardvideoBtn()
	{
		AdManager.CheckIfVideoAvailable ();
		// The one-second delay gives the availability query time before CheckForVideo reads
		// isVideoAvailable.
		Invoke ("CheckForVideo", 1f);
	}

	void CheckForVideo()
	{
		// Reward buttons and the shop native ad are shown as alternatives: one set is visible, the
		// other hidden.
		if (AdManager.isVideoAvailable) {
			
			NativeADControl.HideShopNativeAD ();
			RewardVideoBtn.SetActive (true);
			rewardFrame.SetActive (true);
			RewardVideoBtnShop.SetActive (true);
		} else {
			RewardVideoBtn.SetActive (false);
			rewardFrame.SetActive (false);
			RewardVideoBtnShop.SetActive (false);
			NativeADControl.ShowShopMenuNativeAD ();
		}
	}

	void Start()
	{
		Instance = this;
		
		// get last equiped items
		hairID = PlayerPrefs.GetInt ("lastUsedHair");
		lipsID = PlayerPrefs.GetInt ("lastUsedLips");
		outfitID = PlayerPrefs.GetInt ("lastUsedOutfit");

		// make sure rewardVideo button is correctly set
		resetRewardvideoBtn ();

		AdManager.ShowBanner ();

		changeRoom.SetActive (false);


		// On first launch musicOn is missing, reads as 0, and audio starts muted.
		if (PlayerPrefs.GetInt ("musicOn") == 1) {
			AudioManager.Instance.EnableAudio ();
		} else {
			AudioManager.Instance.MuteAudio ();
		}

	}

	public void ChangeHair(int id)
	{

	}

	public void ChangeLips(int id)
	{
		lipsID = id;
		AudioManager.Instance.PlayClickSound ();
	}

	public void ChangeOutfit(int id)
	{
		outfitID = id;
		AudioManager.Instance.PlayClickSound ();
	}

	/// <summary>
	/// Writes the current wardrobe's hat, eye and dress indices plus lipsID under keys with the
	/// character's name; if currentChange matches no character, only Save runs.
	/// </summary>
	public void SaveLastUsedItem ()
    {
        // Only the character whose wardrobe ShowChangeRoom chose gets the currentChange indices.
        if (currentChange == innaChange) {
            PlayerPrefs.SetInt ("lastUsedHairInna", currentChange.hatIndex);
			PlayerPrefs.SetInt ("lastUsedLipsInna", lipsID);
            PlayerPrefs.SetInt ("lastUsedOutfitInna", currentChange.eyeIndex);

            PlayerPrefs.SetInt ("lastUsedDressInna", currentChange.dressIndex);
		}

        if (currentChange == tommyChange) {
            PlayerPrefs.SetInt ("lastUsedHairTommy", currentChange.hatIndex);
			PlayerPrefs.SetInt ("lastUsedLipsTommy", lipsID);
            PlayerPrefs.SetInt ("lastUsedOutfitTommy", currentChange.eyeIndex);

            PlayerPrefs.SetInt ("lastUsedDressTommy", currentChange.dressIndex);
		}

        if (currentChange == lilyChange) {
            PlayerPrefs.SetInt ("lastUsedHairLily", currentChange.hatIndex);
			PlayerPrefs.SetInt ("lastUsedLipsLily", lipsID);
            PlayerPrefs.SetInt ("lastUsedOutfitLily", currentChange.eyeIndex);
            PlayerPrefs.SetInt ("lastUsedDressLily", currentChange.dressIndex);
		}

        if (currentChange == bobChange) {
            PlayerPrefs.SetInt ("lastUsedHairBob", currentChange.hatIndex);
			PlayerPrefs.SetInt ("lastUsedLipsBob", lipsID);
            PlayerPrefs.SetInt ("lastUsedOutfitBob", currentChange.eyeIndex);

            PlayerPrefs.SetInt ("lastUsedDressBob", currentChange.dressIndex);
		}

		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Resets the saved keys and the in-memory ids to item 0, then saves once at the end.
	/// </summary>
	public void EquipDefaultClothes()
	{
		PlayerPrefs.SetInt ("lastUsedHairInna", 0);
		PlayerPrefs.SetInt ("lastUsedLipsInna", 0);
		PlayerPrefs.SetInt ("lastUsedOutfitInna", 0);
		PlayerPrefs.SetInt ("lastUsedDressInna", 0);

		PlayerPrefs.SetInt ("lastUsedHairTommy", 0);
		PlayerPrefs.SetInt ("lastUsedDressTommy", 0);
		PlayerPrefs.SetInt ("lastUsedOutfitTommy", 0);

		PlayerPrefs.SetInt ("lastUsedHairLily", 0);
		PlayerPrefs.SetInt ("lastUsedLipsLily", 0);
		PlayerPrefs.SetInt ("lastUsedOutfitLily", 0);
		PlayerPrefs.SetInt ("lastUsedDressLily", 0);

		PlayerPrefs.SetInt ("lastUsedHairBob", 0);
		PlayerPrefs.SetInt ("lastUsedLipsBob", 0);
		PlayerPrefs.SetInt ("lastUsedOutfitBob", 0);
		PlayerPrefs.SetInt ("lastUsedDressBob", 0);

		PlayerPrefs.SetInt ("lastUsedHair", 0);
		PlayerPrefs.SetInt ("lastUsedLips", 0);
		PlayerPrefs.SetInt ("lastUsedOutfit", 0);
		PlayerPrefs.SetInt ("lastUsedDressInna", 0);

		hairID = 0;
		
		lipsID = 0;
		
		outfitID = 0;
		
		dressesinnaID = 0;

		PlayerPrefs.Save ();
	}

	public void ShowChangeRoom()
	{



		changeRoom.SetActive (true);

        // Checked in the order Inna, Tommy, Lily, Bob, so the first active character wins; if none
        // is active, currentChange and the colors keep their previous values.
        if (RefScript.Instance.innaChar.activeInHierarchy) {
			currentChange = innaChange;
			RecolorImagesOnWardrobeActivation (femaleWardrobeColor);
		}
        else if (RefScript.Instance.tommyChar.activeInHierarchy) {
			currentChange = tommyChange;
			RecolorImagesOnWardrobeActivation (maleWardrobeColor);
		}
        else if (RefScript.Instance.lilyChar.activeInHierarchy) {
			currentChange = lilyChange;
			RecolorImagesOnWardrobeActivation (femaleWardrobeColor);
		}
        else if (RefScript.Instance.bobChar.activeInHierarchy) {
			RecolorImagesOnWardrobeActivation (maleWardrobeColor);
			currentChange = bobChange;           
		}
	}

	public void HideChangeRoom()
	{
       
		changeRoom.SetActive (false);
	}



	public void ContinueStory()
	{
		// Saving first means the chosen outfit persists before the story moves on.
		SaveLastUsedItem ();


		// Without a stored passage the change room stays open.
		if (nodeToContinueFromAfterChange != null) {
			nodeToContinueFromAfterChange.SelectOption0 ();
			changeRoom.SetActive (false);
		}
		// Cleared so a later call cannot resume the same passage again.
		nodeToContinueFromAfterChange = null;

		AudioManager.Instance.PlayClickSound ();
	}

	public void Rate()
	{

		if (!Application.isEditor) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("Rate", "");
					// The flag is set only after the Java call, so editor runs never mark the game
					// as rated.
					PlayerPrefs.SetInt ("rated", 1); // user pressed the rate button
				}
			}
		}
	
	}

	void SetCharLips()
	{
        if (lipsID == 0) {
        }

        if (lipsID == 1) {
		}

        if (lipsID == 2) {
		}

        if (lipsID == 3) {
		}

        if (lipsID == 4) {
		}

	}
}
