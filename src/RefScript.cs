/*
 * A scene-wide component that holds background sprites, character objects and lookups keyed by
 * uppercase character name, with the last one to wake published as Instance. ActivateItem takes a
 * story keyword. A background keyword saves the current passage name to PlayerPrefs, shows the ad
 * splash and stores a delegate that swaps sprite and music. A character keyword enables that
 * character into the left or right slot. DoChange runs the stored delegate, so it needs a
 * background ActivateItem first. FocusCamera sets AudioManager's voice flags through GetChar and
 * then slides the main camera toward the left or right slot.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;

public class RefScript : MonoBehaviour {
  /// <summary>
  /// Set in Awake, so if several instances wake, the last one wins.
  /// </summary>
  public static RefScript Instance;

  /// <summary>
  /// The SpriteRenderer on this object, whose sprite the background delegates replace.
  /// </summary>
  SpriteRenderer thisRend;

  //background refs
  public Sprite[] bgs;

  //char sms icons
  public Sprite[] charIcons;

  //Character Refs
  public GameObject innaChar, lilyChar, tommyChar, professorChar, bobChar;

  /// <summary>
  /// Slot occupancy used by PositionCharactersAndEnableIt. Only DeactivateAll clears these.
  /// DeactivateCharacters leaves them set.
  /// </summary>
  bool isLeftTaken, isRightTaken;

  public Transform leftCharPos, rightCharPos;

  Transform mainCam;
  WaitForEndOfFrame oneFrame;
  /// <summary>
  /// Counts characters newly enabled by PositionCharactersAndEnableIt. Both deactivate methods
  /// reset it to 0.
  /// </summary>
  public int activeCharacters = 0;

  public Sprite blueThinking, purpleThinking;
  public Color blueColor, purpleColor;
  public delegate void MyDelegate();
  /// <summary>
  /// Holds the pending background swap. Each background case replaces it rather than adding to it,
  /// and it stays assigned after DoChange, so another DoChange repeats the same swap.
  /// </summary>
  public static MyDelegate OnChangeDelegate;

  /// <summary>
  /// Uppercase keyword of the last background requested. Because it is static, every instance
  /// shares it, and ActivateItem uses it to skip a repeat request.
  /// </summary>
  public static string currentActiveBg;

  public int ArrayIndex;


  /// <summary>
  /// Camera.main must already exist here, or reading its transform throws.
  /// </summary>
  void Awake() {
    Instance = this;
    thisRend = GetComponent<SpriteRenderer>();

    mainCam = Camera.main.transform;
    oneFrame = new WaitForEndOfFrame();
    activeCharacters = 0;
  }

  void OnEnable() {
  }

    
  /// <summary>
  /// The keyword is uppercased first, so "Caffe" and "CAFFE" both match. Repeating the current
  /// background returns at once, with no save, splash or new delegate. Character keywords are never
  /// stored in currentActiveBg, so that early return never blocks them.
  /// </summary>
  public void ActivateItem(string s) {
    s = s.ToUpper();
    if(s == currentActiveBg) {
      return;
    }
    switch(s) {
      case "TBEDROOM":
        currentActiveBg = "TBEDROOM";

        // The key is built from the chapter id, so chapter 3 saves under "lastPlayedPassage3".
        // ChapterScript.currentPassage must be set, or this line throws.
        PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, ChapterScript.currentPassage.gameObject.name);

        // Only the splash happens now. The sprite and music change later, when DoChange invokes
        // the delegate assigned next.
        MainMenuScript.Instance.ShowSplashForAd();
        OnChangeDelegate = delegate {
          // Each background case uses its own bgs slot in switch order, from 0 for TBEDROOM to 15
          // for EXCURSION, so bgs needs at least 16 sprites in that order.
          thisRend.sprite = bgs[0];
          AudioManager.Instance.PlayTbedroomBGMusic();
        };
        break;

      case "IROOM":
        currentActiveBg = "IROOM";

        PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, ChapterScript.currentPassage.gameObject.name);

        MainMenuScript.Instance.ShowSplashForAd();
        OnChangeDelegate = delegate {
          // IROOM shares its music with LROOM but uses bgs[1] instead of bgs[10].
          thisRend.sprite = bgs[1];
          AudioManager.Instance.PlayInnaLilyBGMusic();
        };
        break;

      case "INNAHOUSE":
        currentActiveBg = "INNAHOUSE";

        PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, ChapterScript.currentPassage.gameObject.name);

        MainMenuScript.Instance.ShowSplashForAd();
      OnChangeDelegate = delegate {
        thisRend.sprite = bgs[2];
          AudioManager.Instance.PlayInnaHouseBGMusic();
      };
      break;

      case "CLASSROOM":
        currentActiveBg = "CLASSROOM";

        PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, ChapterScript.currentPassage.gameObject.name);

        MainMenuScript.Instance.ShowSplashForAd();
      OnChangeDelegate = delegate {
        thisRend.sprite = bgs[3];
          AudioManager.Instance.PlayClassroomBGMusic();
      };
      break;

      case "CLASSROOM1":
        currentActiveBg = "CLASSROOM1";

        PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, ChapterScript.currentPassage.gameObject.name);

        MainMenuScript.Instance.ShowSplashForAd();
        OnChangeDelegate = delegate {
        thisRend.sprite = bgs[4];
          AudioManager.Instance.PlayClassroom1BGMusic();
      };
      break;

      case "CAFFE":
        currentActiveBg = "CAFFE";

        PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, ChapterScript.currentPassage.gameObject.name);

        MainMenuScript.Instance.ShowSplashForAd();
      OnChangeDelegate = delegate {
        thisRend.sprite = bgs[5];
          AudioManager.Instance.PlayCafeeBGMusic();
      };
      break;

      case "WAYSCHOOL":
        currentActiveBg = "WAYSCHOOL";

        PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, ChapterScript.currentPassage.gameObject.name);

        MainMenuScript.Instance.ShowSplashForAd();
      OnChangeDelegate = delegate {
        thisRend.sprite = bgs[6];
          AudioManager.Instance.PlayWayschoolBGMusic();
      };
      break;

      case "BROOM":
        currentActiveBg = "BROOM";

        PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, ChapterScript.currentPassage.gameObject.name);

        MainMenuScript.Instance.ShowSplashForAd();
      OnChangeDelegate = delegate {
        thisRend.sprite = bgs[7];
          AudioManager.Instance.PlayBobTomroomBGMusic();
      };
      break;

      case "DAY":
        currentActiveBg = "DAY";

        PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, ChapterScript.currentPassage.gameObject.name);

        MainMenuScript.Instance.ShowSplashForAd();
      OnChangeDelegate = delegate {
        thisRend.sprite = bgs[8];
          AudioManager.Instance.PlayDayBGMusic();
      };
      break;

      case "DRESSROOM":
        currentActiveBg = "DRESSROOM";

        PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, ChapterScript.currentPassage.gameObject.name);

        MainMenuScript.Instance.ShowSplashForAd();
      OnChangeDelegate = delegate {
        thisRend.sprite = bgs[9];
          AudioManager.Instance.PlayDressroomBGMusic();
      };
      break;

      case "LROOM":
        currentActiveBg = "LROOM";

        PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, ChapterScript.currentPassage.gameObject.name);

        MainMenuScript.Instance.ShowSplashForAd();
      OnChangeDelegate = delegate {
        thisRend.sprite = bgs[10];
          // Same music as IROOM, with a different sprite.
          AudioManager.Instance.PlayInnaLilyBGMusic();
      };
      break;
            
      case "NIGHT":
        currentActiveBg = "NIGHT";

        PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, ChapterScript.currentPassage.gameObject.name);

        MainMenuScript.Instance.ShowSplashForAd();
      OnChangeDelegate = delegate {
        thisRend.sprite = bgs[11];
          AudioManager.Instance.PlayNightBGMusic();
      };
      break;

      case "PARTY":
        currentActiveBg = "PARTY";

        PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, ChapterScript.currentPassage.gameObject.name);

        MainMenuScript.Instance.ShowSplashForAd();
      OnChangeDelegate = delegate {
        thisRend.sprite = bgs[12];
          AudioManager.Instance.PlayPartyBGMusic();
      };
      break;

      case "SCHOOL":
        currentActiveBg = "SCHOOL";

        PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, ChapterScript.currentPassage.gameObject.name);

        MainMenuScript.Instance.ShowSplashForAd();
      OnChangeDelegate = delegate {
        thisRend.sprite = bgs[13];
          AudioManager.Instance.PlaySchoolBGMusic();
      };
      break;

      case "SMALL":
        currentActiveBg = "SMALL";

        PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, ChapterScript.currentPassage.gameObject.name);

        MainMenuScript.Instance.ShowSplashForAd();
        OnChangeDelegate = delegate {
        thisRend.sprite = bgs[14];
          AudioManager.Instance.PlaySmallBGMusic();
      };
      break;

      case "EXCURSION":
        currentActiveBg = "EXCURSION";

        PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, ChapterScript.currentPassage.gameObject.name);

        MainMenuScript.Instance.ShowSplashForAd();
      OnChangeDelegate = delegate {
        thisRend.sprite = bgs[15];
          AudioManager.Instance.PlayExcursionBGMusic();
      };
      break;

      case "INNA":
	      	// Character keywords leave currentActiveBg, PlayerPrefs and OnChangeDelegate
	      	// untouched.
	      	PositionCharactersAndEnableIt(innaChar.transform);
      break;

      case "TOMMY":
        PositionCharactersAndEnableIt(tommyChar.transform);
      break;

      case "BOB":
        PositionCharactersAndEnableIt(bobChar.transform);
      break;

      case "LILY":
        PositionCharactersAndEnableIt(lilyChar.transform);
      break;

      case "TEACHER":
        PositionCharactersAndEnableIt(professorChar.transform);
      break;
      default:
        // An unknown keyword is only logged. Background, characters and delegate stay as they
        // were.
        Debug.Log("INVALId ACTIVATE :" + s);
      break;
    }
  }

  /// <summary>
  /// Invokes whichever background swap ActivateItem stored last.
  /// </summary>
  public static void DoChange() {
    OnChangeDelegate();
  }

  /// <summary>
  /// charIcons is indexed in the order INNA, TOMMY, BOB, LILY, TEACHER. Any other name falls back
  /// to index 0, the same icon as INNA.
  /// </summary>
  public Sprite GetCharSmsIcon(string key) {
    key = key.ToUpper();
    
    switch(key) {
      case "INNA":
        return charIcons[0];

      case "TOMMY":
        return charIcons[1];

      case "BOB":
        return charIcons[2];

      case "LILY":
        return charIcons[3];

      case "TEACHER":
        return charIcons[4];
      
      default:
        return charIcons[0];
    }
  }

  /// <summary>
  /// Hides all five characters, frees both slots and resets the count, so the next two characters
  /// fill left and then right again.
  /// </summary>
  public void DeactivateAll() {
    innaChar.SetActive(false);
    tommyChar.SetActive(false);
    bobChar.SetActive(false);
    lilyChar.SetActive(false);
    professorChar.SetActive(false);
    isLeftTaken = false;
    isRightTaken = false;
    activeCharacters = 0;
	}

	/// <summary>
	/// Hides all five characters but keeps both slot flags. If both slots were taken, characters
	/// enabled afterwards keep their own x position.
	/// </summary>
	public void DeactivateCharacters() {
    innaChar.SetActive(false);
    tommyChar.SetActive(false);
    bobChar.SetActive(false);
    lilyChar.SetActive(false);
    professorChar.SetActive(false);
    activeCharacters = 0;
    Debug.Log("deactivated");
	}

  /// <summary>
  /// A character that is already active is neither counted nor moved. The first new character gets
  /// the left slot x and the second gets the right slot x. A third is enabled and counted but keeps
  /// its position. Only x changes, y and z stay.
  /// </summary>
  void PositionCharactersAndEnableIt(Transform character) {
    if(character.gameObject.activeSelf) {
      return;
    }
    activeCharacters++;
    character.gameObject.SetActive(true);
    if(!isLeftTaken) {
      isLeftTaken = true;
      character.transform.position = new Vector3(leftCharPos.position.x, character.transform.position.y, character.transform.position.z);
    } else if(!isRightTaken) {
      isRightTaken = true;
      character.transform.position = new Vector3(rightCharPos.position.x, character.transform.position.y, character.transform.position.z);
    }
  }

  /// <summary>
  /// Position returned by GetChar for the most recent FocusCamera call.
  /// </summary>
  Vector3 targetChar;
  /// <summary>
  /// Camera destination chosen in FocusOn. It keeps its old value when the character's x lies
  /// between -1 and 1.
  /// </summary>
  Vector3 targetPos;
  public GameObject characterToLookAt;
  /// <summary>
  /// GetChar sets AudioManager's voice flags as a side effect before the camera coroutine starts.
  /// </summary>
  public void FocusCamera(string charName) {
    targetChar = GetChar(charName);
    StartCoroutine(FocusOn(targetChar));
  }

  IEnumerator FocusOn(Vector3 _position) {
    // The camera goes 2 units inward from the slot on the character's side, at z -10. With
    // leftCharPos at x -4, a character at x -4 gives a target of (-2, leftCharPos.y, -10).
    if(_position.x < -1) {
      targetPos = new Vector3(leftCharPos.position.x + 2, leftCharPos.position.y, -10);
    } else if(_position.x > 1) {
      targetPos = new Vector3(rightCharPos.position.x - 2, rightCharPos.position.y, -10);
    }
    // Moves up to 30 units per second each frame. MoveTowards lands exactly on the target, so the
    // x test ends the loop, while y and z also reach the target along the way.
    while(System.Math.Abs(mainCam.position.x - targetPos.x) > Mathf.Epsilon) {
      mainCam.transform.position = Vector3.MoveTowards(mainCam.transform.position, targetPos, 30 * Time.deltaTime);
      yield return oneFrame;
    }
  }

  /// <summary>
  /// Jumps at once to the same spot FocusOn uses for the left slot.
  /// </summary>
  public void CenterCamera() {
    mainCam.transform.position = new Vector3(leftCharPos.position.x + 2, leftCharPos.position.y, -10);
  }

  /// <summary>
  /// Each named case sets exactly one of the three voice flags to true. An unknown name leaves the
  /// flags as they were and looks at leftCharPos instead. An inactive character also returns
  /// leftCharPos's position.
  /// </summary>
  Vector3 GetChar(string character) {
    character = character.ToUpper();
    switch(character) {
      case "INNA": {
          AudioManager.profesorSnd = false;
          AudioManager.maleSnd = false;
          AudioManager.femaleSnd = true;
          characterToLookAt = innaChar;
      }  
      break;

      case "TOMMY": {
          AudioManager.femaleSnd = false;
          AudioManager.profesorSnd = false;
          AudioManager.maleSnd = true;
          characterToLookAt = tommyChar;
      }
      break;

      case "BOB":
        {
          AudioManager.femaleSnd = false;
          AudioManager.profesorSnd = false;
          AudioManager.maleSnd = true;
          characterToLookAt = bobChar;
        }
      break;

      case "LILY": {
          AudioManager.profesorSnd = false;
          AudioManager.maleSnd = false;
          AudioManager.femaleSnd = true;
          characterToLookAt = lilyChar;
      }
      break;

      case "TEACHER": {
          AudioManager.maleSnd = false;
          AudioManager.femaleSnd = false;
          AudioManager.profesorSnd = true;
          characterToLookAt = professorChar;
      }
      break;

      default:
        characterToLookAt = leftCharPos.gameObject;
      break;
    }
    if(characterToLookAt.activeSelf) {
      return characterToLookAt.transform.position;
    } else {
      return leftCharPos.position;
    }
  }

  /// <summary>
  /// Returns null for names outside the five known ones. Callers must check before use.
  /// </summary>
  public CharacterScript GetCharScript(string character) {
    character = character.ToUpper();
    switch(character) {
      case "INNA":
        return innaChar.GetComponent<CharacterScript>();
      
      case "TOMMY":
        return tommyChar.GetComponent<CharacterScript>();

      case "BOB":
        return bobChar.GetComponent<CharacterScript>();

      case "LILY":
        return lilyChar.GetComponent<CharacterScript>();

      case "TEACHER":
        return professorChar.GetComponent<CharacterScript>();

      default:
        return null;
    }
  }


  //Names managing
  [Header("English Names")]
  public NameSet englishNames;
  /// <summary>
  /// englishNames and arabicNames supply the matching strings that ReplaceArabicNames swaps.
  /// </summary>
  [Header("Arabic Names")]
  public NameSet arabicNames;

  /// <summary>
  /// INNA and LILY use the purple bubble, and TOMMY, BOB and TEACHER the blue one. Unknown names
  /// return null.
  /// </summary>
  public Sprite GetCharacterThinkingSprite(string charName) {
    charName = charName.ToUpper();
    switch(charName) {
      case "INNA":
        return purpleThinking;

      case "TOMMY":
        return blueThinking;

      case "BOB":
        return blueThinking;

      case "LILY":
        return purpleThinking;

      case "TEACHER":
        return blueThinking;

      default:
        return null;
    }
  }

  /// <summary>
  /// Uses the same purple and blue grouping as the thinking sprite. Unknown names get black.
  /// </summary>
  public Color GetCharacterNameDisplayColor(string charName) {
    charName = charName.ToUpper();
    switch(charName) {
      case "INNA":
        return purpleColor;

      case "TOMMY":
        return blueColor;

      case "BOB":
        return blueColor;

      case "LILY":
        return purpleColor;

      case "TEACHER":
        return blueColor;

      default:
        return Color.black;
    }
  }

  /// <summary>
  /// name is uppercased, so it must not be null. An empty name replaces all five English names in
  /// the order Tommy, Inna, Bob, Lily, Professor. A known name replaces just that one, with TEACHER
  /// mapping to the Professor entries. Any other name returns text unchanged. string.Replace is
  /// case-sensitive.
  /// </summary>
  public string ReplaceArabicNames(string text, string name = "") {
    name = name.ToUpper();
    if(name == string.Empty) {
      text = text.Replace(englishNames.Tommy, arabicNames.Tommy);
	    text = text.Replace(englishNames.Inna, arabicNames.Inna);
      text = text.Replace(englishNames.Bob, arabicNames.Bob);
      text = text.Replace(englishNames.Lily, arabicNames.Lily);
      text = text.Replace(englishNames.Professor, arabicNames.Professor);
    } else if(name == "TOMMY") {
      text = text.Replace(englishNames.Tommy, arabicNames.Tommy);
    } else if(name == "INNA") {
      text = text.Replace(englishNames.Inna, arabicNames.Inna);
    } else if(name == "BOB") {
      text = text.Replace(englishNames.Bob, arabicNames.Bob);
    } else if(name == "LILY") {
      text = text.Replace(englishNames.Lily, arabicNames.Lily);
    } else if(name == "TEACHER") {
      text = text.Replace(englishNames.Professor, arabicNames.Professor);
    }

    return text;
  }
}
