/*
 * Runs one story passage of a chapter. Init links it to the sibling passages it leads to and sets
 * its labels, sprite and sound hooks. Start runs when the object becomes active: it either
 * performs a scene, room, mask or clothes step, or shows the line, typing it out one character per
 * frame or offering up to three choices. Moving on always activates a linked passage object and
 * deactivates this one, and each Start makes its passage ChapterScript.currentPassage. Taps in
 * Update and the SelectOption methods drive that hand-off, and some choices cost hearts, paid once
 * and remembered in PlayerPrefs under the option's text.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class PassagScript : MonoBehaviour
{
    /// <summary>
    /// Shared by all passages and reset in each Start to 80% of the screen height. On a
    /// 1920-pixel-tall screen only taps below y = 1536 count.
    /// </summary>
    public static float topLimit;
    /// <summary>
    /// On a scene change the active items are swapped and the passage goes straight to its first
    /// link. On a room change control passes to GameControl.ShowChangeRoom. resetClothes equips the
    /// default clothes before any of this.
    /// </summary>
    public bool isChangeScene, isChangeRoom, resetClothes;
    /// <summary>
    /// When set, Start applies MaskChange for whichever of the four characters is active and jumps
    /// to the first link without showing any text.
    /// </summary>
    public bool mask;
    public bool resetMask;
    public string[] itemsToActivate;
    public Text contentDisplay, charNameDisplay;
    public GameObject optionsHolder;
    /// <summary>
    /// Start reads indices 0 to 2 directly, so this array must hold three entries. A label that has
    /// a child carries a heart cost, parsed as an integer from the Text on that child's first
    /// child.
    /// </summary>
    public Text[] options;
    public string charName, text;
    /// <summary>
    /// Filled by Init in the same order as links; entry i is the passage that SelectOption i
    /// activates.
    /// </summary>
    public GameObject[] linkRefs;
    public string[] links;
    /// <summary>
    /// Init sets this to THINKING for thought lines, and that also stops Start from looking up a
    /// talking character.
    /// </summary>
    public string emotion;
    [HideInInspector]
    CharacterScript myChar;
    /// <summary>
    /// Label that other passages show when they offer this passage as a choice.
    /// </summary>
    public string myName;
    public UnityEvent OnStartEvent, OnDisableEvent;


    /// <summary>
    /// Taps are ignored while animateText is true. checkForInput is only set for passages without
    /// choices.
    /// </summary>
    bool animateText, checkForInput;

    public static bool isArabic { get { return JsonParserScript.isArabic; } }
    string taggedWord;

    /// <summary>
    /// Must run before the object first becomes active, because Start relies on optionsHolder,
    /// linkRefs and the listeners added here. Every name in links must match an existing sibling,
    /// or Find returns null and the .gameObject access throws.
    /// </summary>
    public void Init(bool hasSms, bool hasCall, bool isThinking, string soundTag)
    {
        // Each link is the pid of a passage under the same chapter object.
        linkRefs = new GameObject[links.Length];
        for (int i = 0; i < links.Length; i++)
        {
            linkRefs[i] = transform.parent.Find(links[i]).gameObject;
        }
        // Two or more links make a choice, each option showing the passage it leads to; otherwise
        // the text is typed out and a tap goes on.
        if (links.Length >= 2)
        {
            // Labels beyond the number of links are hidden; with two links, options 0 and 1 show
            // the two targets' myName and the third label disappears.
            for (int j = 0; j < options.Length; j++)
            {
                if (j < links.Length)
                {
                    options[j].text = linkRefs[j].GetComponent<PassagScript>().myName;
                }
                else
                {
                    options[j].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            optionsHolder.SetActive(false);
            // A null optionsHolder is the flag that Start and Update test to treat this passage as
            // a plain line that advances on a tap.
            optionsHolder = null;
        }

        charNameDisplay.text = charName;
        charNameDisplay.color = RefScript.Instance.GetCharacterNameDisplayColor(charName);

        if (isThinking)
        {
            emotion = "THINKING";
            GetComponent<Image>().sprite = RefScript.Instance.GetCharacterThinkingSprite(charName);
        }
        // This check comes after the thinking sprite, so the SMS or call icon wins when both
        // apply.
        if (hasSms || hasCall)
        {
            GetComponent<Image>().sprite = RefScript.Instance.GetCharSmsIcon(charName);
        }

        if (soundTag == "INCOMING")
        {
            OnStartEvent.AddListener(IncomingCall);
        }
        else if (soundTag == "OUTGOING")
        {
            OnStartEvent.AddListener(OutgoingCall);
        }
        else if (soundTag == "SCHOOLRINGING")
        {
            OnStartEvent.AddListener(SchoolRinging);
        }
        else if (soundTag == "KNOCKING")
        {
            OnStartEvent.AddListener(KnockingSound);
        }
        // Any non-empty tag, including ones not listed above, stops the ringing when the passage
        // is disabled, so the sound does not carry into the next passage.
        if (soundTag != string.Empty)
        {
            OnDisableEvent.AddListener(StopRinging);
        }
    }

    void Start()
    {
        // A single WaitForEndOfFrame is reused by every passage's typing coroutine.
        if (oneFrame == null)
        {
            oneFrame = new WaitForEndOfFrame();
        }
       
        
        // These listeners run before any early return below, so a sound also starts on passages
        // that jump straight on.
        if (OnStartEvent != null)
        {
            OnStartEvent.Invoke();
        }

        ChapterScript.currentPassage = this;

        

        if (resetClothes)
        {
            GameControl.Instance.EquipDefaultClothes();
        }
        // Uses the first of Inna, Tommy, Lily and Bob whose character is active; if none is
        // active, GameControl.currentChange keeps its earlier value.
        if (mask)
        {
            Debug.Log(ChapterScript.currentPassage + "CHANGEEEEEEEEE");
            if (RefScript.Instance.innaChar.activeInHierarchy)
            {
                Debug.Log("OvdeeeeInna");
                GameControl.currentChange = GameControl.Instance.innaChange;
            }
            else
            if (RefScript.Instance.tommyChar.activeInHierarchy)
            {
                Debug.Log("OvdeTommy");
                GameControl.currentChange = GameControl.Instance.tommyChange;
            }
            else if (RefScript.Instance.lilyChar.activeInHierarchy)
            {
                Debug.Log("OvdeLily");
                GameControl.currentChange = GameControl.Instance.lilyChange;
            }
            else if (RefScript.Instance.bobChar.activeInHierarchy)
            {
                Debug.Log("OvdeBob");
                GameControl.currentChange = GameControl.Instance.bobChange;
            }
            Debug.Log("MASKCHANGE!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            GameControl.currentChange.MaskChange();
            // Needs at least one link; disabling this object runs OnDisable and its event.
            linkRefs[0].SetActive(true);
            this.gameObject.SetActive(false);
            return;
        }
        if (resetMask)
        {
            // Resets innaChange only, then moves on to the first link.
            GameControl.Instance.innaChange.Reset();
            linkRefs[0].SetActive(true);
            this.gameObject.SetActive(false);
            return;
        }

        // Narrator lines and thoughts get no character, so no talking animation or idle emotion is
        // applied to them.
        if (charName != "Narrator" && emotion != "THINKING") {
			myChar = RefScript.Instance.GetCharScript(charName);
			StopTalking();
        }

        if (isArabic) {
            // The names are replaced before typing starts, so the animation shows the replaced
            // text.
            text = RefScript.Instance.ReplaceArabicNames (text, string.Empty);
        }

		if (isChangeScene || isChangeRoom) {
			if (isChangeScene) {
				RefScript.Instance.DeactivateAll ();
				for (int i = 0; i < itemsToActivate.Length; i++) {
					RefScript.Instance.ActivateItem (itemsToActivate [i]);
				}
                // While an ad is showing, the passage stays active and does not advance here.
                if (!MainMenuScript.showingAd)
                {
                    linkRefs[0].SetActive(true);
    				this.gameObject.SetActive (false);
                }
            } else {
				// A room change does not advance. It stores this passage in
				// nodeToContinueFromAfterChange so that the room-change flow can continue from it.
				GameControl.Instance.ShowChangeRoom ();
				GameControl.Instance.nodeToContinueFromAfterChange = this;
			}
			RefScript.Instance.CenterCamera ();
		} else {
			if (optionsHolder == null) {
				animateText = true;
				checkForInput = true;
                if (isArabic) {
                    StartCoroutine(AnimateTextArabic());
                } else {
                    StartCoroutine(AnimateText());
                }
				RefScript.Instance.FocusCamera (charName);
			} else {
				animateText = false;
				// Choice passages show the whole text at once and start no typing coroutine.
				contentDisplay.text = text;
				// If a label's text already exists as a PlayerPrefs key, that option was paid for
				// earlier. Its cost child is destroyed, so the option shows no price and
				// SelectOption no longer charges for it.
				if (options[0] != null && options[0].transform.childCount > 0)
				{
					if (PlayerPrefs.HasKey(options[0].text))
					{
						Destroy(options[0].transform.GetChild(0).gameObject);
					}
				}
				if (options[1] != null && options[1].transform.childCount > 0)
				{
					if (PlayerPrefs.HasKey(options[1].text))
					{
						Destroy(options[1].transform.GetChild(0).gameObject);
					}
				}
				if (options[2] != null && options[2].transform.childCount > 0)
				{
					if (PlayerPrefs.HasKey(options[2].text))
					{
						Destroy(options[2].transform.GetChild(0).gameObject);
					}
				}
				optionsHolder.SetActive(true);
			}
		}

        if (isArabic && charNameDisplay != null) {
            // The name is replaced after Init set the display, so this overwrites it.
            charName = RefScript.Instance.ReplaceArabicNames(charName, charName);
            charNameDisplay.text = charName;
        }

        topLimit = Screen.height * 0.8f;
    }

    void Update()
    {
        // A press counts only below topLimit and only while none of the listed MainMenuScript
        // panels is open, so presses on the shop or other panels do not advance the story.
        if (Input.GetMouseButtonDown(0) && Input.mousePosition.y < topLimit && !MainMenuScript.Instance.WatchedVideoPanel.activeSelf && !MainMenuScript.Instance.ChapterEnd.activeSelf && !MainMenuScript.Instance.SomethingWrong.activeSelf && !MainMenuScript.Instance.BuyChapterForHearts.activeSelf && !MainMenuScript.Instance.FacebookPanel.activeSelf && !MainMenuScript.Instance.ShopCanvas.activeSelf) {
            if (checkForInput)
            {
                // A tap during typing is ignored rather than skipping to the end of the line.
                if (!animateText)
                {
                    if (optionsHolder != null)
                    {
                        checkForInput = false;
                        optionsHolder.SetActive(true);
                    }
                    else
                    {
                        // slucaj dijaloga
                        SelectOption0();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Appends one character per frame, so a 40-character line takes 40 frames. The idle emotion is
    /// set 0.2 seconds after talking starts, and talking stops when typing ends.
    /// </summary>
    IEnumerator AnimateText()
    {
        if (myChar != null) {
			myChar.StartTalking();
			Invoke("SetIddleEmotion",0.2f);
		}

        int charC = text.Length, ctrl = 0;

        while (ctrl < charC && animateText)
        {
            contentDisplay.text = contentDisplay.text + text[ctrl];
            ctrl++;
            yield return oneFrame;
        }

        animateText = false;
		StopTalking();
    }


    /// <summary>
    /// Starts at the last character and prepends one character per frame, so "abc" shows "c", then
    /// "bc", then "abc". charC counts down and the loop ends when it drops below ctrl, which stays
    /// 0.
    /// </summary>
    IEnumerator AnimateTextArabic()
    {


        if (myChar != null) {
			myChar.StartTalking();
			Invoke("SetIddleEmotion",0.2f);
		}

        int charC = text.Length - 1, ctrl = 0;

        while (ctrl <= charC && animateText)
        {
            contentDisplay.text = contentDisplay.text.Insert(0, text[charC].ToString());
            charC--;
            yield return oneFrame;
        }

        animateText = false;
		StopTalking();
        yield return oneFrame;

    }

    /// <summary>
    /// Stops the talking source only when a character was set; OnDisable stops that source again
    /// regardless.
    /// </summary>
    void StopTalking(){
		if (myChar != null) {
			myChar.StopTalking ();
            AudioManager.Instance.talkingSrc.Stop ();
        }
    }

    /// <summary>
    /// EXCITED maps to the surprised idle. Tags not listed here, such as THINKING, leave the
    /// current idle unchanged.
    /// </summary>
    void SetIddleEmotion(){
		if (emotion == "NORMAL") {
			myChar.SetDefaultIddle ();
		} else if (emotion == "HAPPY") {
			myChar.SetHappyIddle ();
		} else if (emotion == "HAPPY1") {
			myChar.SetHappy1Iddle ();
		} else if (emotion == "CONFUSED") {
			myChar.SetConfusedIddle ();
		} else if (emotion == "CONFUSED1") {
			myChar.SetConfused1Iddle ();
		} else if (emotion == "SCARED") {
			myChar.SetScaredIddle ();
		} else if (emotion == "SCARED1") {
			myChar.SetScared1Iddle ();
		} else if (emotion == "EXCITED") {
			myChar.SetSurprisedIddle ();
		} else if (emotion == "ANGRY") {
			myChar.SetAngryIddle ();
		} else if (emotion == "ANGRY1") {
			myChar.SetAngry1Iddle ();
		} else if (emotion == "SAD") {
			myChar.SetSadIddle ();
		} else if (emotion == "SAD1") {
			myChar.SetSad1Iddle ();
		} else if (emotion == "SLEEPY") {
			myChar.SetSleepyIddle ();
		} else if (emotion == "ABSENT-MINDED") {
			myChar.SetAbsentMindedIddle ();
		} else if (emotion == "ABSENT-MINDED1") {
			myChar.SetAbsentMinded1Iddle ();
		} else if (emotion == "ANGRY2") {
			myChar.SetAngry2Iddle ();
		} else if (emotion == "SHY") {
			myChar.SetShyIddle ();
		} else if (emotion == "SHY1") {
			myChar.SetShy1Iddle ();
		}
    }

    /// <summary>
    /// Follows the first link, which covers both plain lines and the first choice. If the label has
    /// a cost and the player has at least that many hearts, the label text is saved as a
    /// PlayerPrefs key and the hearts are removed. With too few hearts the shop opens and the
    /// passage stays where it is.
    /// </summary>
    public void SelectOption0()
    {
        if (this.gameObject.tag != "Finish")
        {
            if (options[0] != null && options[0].transform.childCount > 0)
            {
                // int.Parse throws if the cost text is not a plain integer.
                int removeNoOfHearts = int.Parse(options[0].transform.GetChild(0).GetChild(0).GetComponent<Text>().text);
                if (MainMenuScript.NoOfHearts >= removeNoOfHearts)
                {
                    PlayerPrefs.SetInt(options[0].text, 1);

                    MainMenuScript.Instance.Removehearts(removeNoOfHearts);

                }
                else
                {
                    MainMenuScript.Instance.ShopCanvas.SetActive(true);
                    AudioManager.Instance.PlayClickSound();
                    return;
                }
            }

            AudioManager.Instance.PlayTextClickSound();
            linkRefs[0].SetActive(true);
            this.gameObject.SetActive(false);
        }
        else
        {
            // From chapter 3 this sets chapterUnlocked4 to 1 and lastPlayedPassage3 to Start, so a
            // replay of chapter 3 begins at its start. Save writes these keys before leaving.
            int nextChapterID= ChapterControl.currentChapterID + 1;
            MainMenuScript.Instance.SetChapterUnlockTime(nextChapterID);
            PlayerPrefs.SetInt("chapterUnlocked"+ nextChapterID, 1);
            PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, "Start");
            PlayerPrefs.Save();
            RefScript.Instance.DeactivateAll();
            
            Debug.Log("Ovde je kraj chaptera !!");
            MainMenuScript.Instance.GoHome();
            // Finishedchapter runs on MainMenuScript half a second after GoHome.
            MainMenuScript.Instance.Invoke("Finishedchapter", 0.5f);
        }
    }

    /// <summary>
    /// Same cost check as SelectOption0, applied to the second link and without the Finish case.
    /// </summary>
    public void SelectOption1()
    {
        if (options[1].transform.childCount > 0)
        {
            int removeNoOfHearts = int.Parse(options[1].transform.GetChild(0).GetChild(0).GetComponent<Text>().text);
            if (MainMenuScript.NoOfHearts >= removeNoOfHearts)
            {
                PlayerPrefs.SetInt(options[1].text, 1);
                MainMenuScript.Instance.Removehearts(removeNoOfHearts);
                linkRefs[1].SetActive(true);
                this.gameObject.SetActive(false);
            }
            else
            {
                MainMenuScript.Instance.ShopCanvas.SetActive(true);
                AudioManager.Instance.PlayClickSound();
                return;
            }
        }
        linkRefs[1].SetActive(true);
        this.gameObject.SetActive(false);
        AudioManager.Instance.PlayClickSound();
    }

    /// <summary>
    /// Same as SelectOption1, for the third choice.
    /// </summary>
    public void SelectOption2()
    {
        if (options[2].transform.childCount > 0)
        {
            int removeNoOfHearts = int.Parse(options[2].transform.GetChild(0).GetChild(0).GetComponent<Text>().text);
            if (MainMenuScript.NoOfHearts >= removeNoOfHearts)
            {
                PlayerPrefs.SetInt(options[2].text, 1);
                MainMenuScript.Instance.Removehearts(removeNoOfHearts);
            }
            else
            {
                MainMenuScript.Instance.ShopCanvas.SetActive(true);
                AudioManager.Instance.PlayClickSound();
                return;
            }
        }
        AudioManager.Instance.PlayClickSound();
        linkRefs[2].SetActive(true);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs on every advance, because moving on disables this object; the OnDisableEvent listeners
    /// such as StopRinging run here.
    /// </summary>
    void OnDisable()
    {
        StopTalking();
		AudioManager.Instance.talkingSrc.Stop ();
        if (OnDisableEvent != null)
        {
            OnDisableEvent.Invoke();
        }
    }

    public void IncomingCall()
    {
        AudioManager.Instance.PlayRingingSound();
    }

    public void OutgoingCall()
    {
        AudioManager.Instance.PlayOutgoingSound();
    }

    public void SchoolRinging()
    {
        AudioManager.Instance.PlaySchoolRingingSound();
    }

    public void KnockingSound()
    {
        AudioManager.Instance.PlayKnockingSound();
    }

    public void StopRinging()
    {
        AudioManager.Instance.StopRinging();
    }

    public void Vibrate()
    {
        // Skipped in the editor. On a device it calls a Java method named Vibrate on Unity's
        // current activity and disposes both Java handles afterwards.
        if (!Application.isEditor)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("Vibrate", "");
            }
        }
    }

    /// <summary>
    /// Created by the first passage's Start and shared from then on.
    /// </summary>
    public static WaitForEndOfFrame oneFrame;
}
