/*
 * Dresses one character from saved choices and lets a menu step through dresses, eyes and hats.
 * OnEnable runs LoadDress, which reads mask flags and dress, eye and hat indices from PlayerPrefs
 * and applies them to mainMaterial, mainEye and a hat instantiated under hatParent. The Next and
 * Previous methods apply one index and update the matching field, but never write PlayerPrefs. The
 * innaChoose, lilyChoose and tommyChoose flags pick per-character rules and are checked in that
 * order. MaskChange saves a mask flag and shows mask objects, and Reset clears all three flags.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A dress entry. objectModel is switched on when changeobject is false, and wardrobeTexture goes
/// on mainMaterial.
/// </summary>
[Serializable]
public class WardrobeChange
{
    public GameObject objectModel;
    public Texture wardrobeTexture;
    public bool changeobject;
}
/// <summary>
/// An eye option, whose texture is applied to mainEye.
/// </summary>
[Serializable]
public class EyeChange
{
    public Texture wardrobeTexture;
}
/// <summary>
/// A hat option, whose prefab is instantiated under hatParent.
/// </summary>
[Serializable]
public class HatsChange
{
    public GameObject hatsPrefab;
}
public class WardrobeChangeCharacter : MonoBehaviour
{
    public string nameCharacter;
    public static WardrobeChangeCharacter instance;
    /// <summary>
    /// Copies of the saved mask flags, read in LoadDress. A nonzero value skips that character's
    /// dress setup.
    /// </summary>
    public int inaMask;
    public int tommyMask;
    public int lilyMask;
    public List<WardrobeChange> changeItems;
    public List<EyeChange> changeEyesItem;
    public List<HatsChange> changeHatItem;
    public GameObject hatParent;
    public Material mainMaterial;
    public Material mainEye;
    public Texture eyeTextureDef;
    public Texture deftexture;
    /// <summary>
    /// Body texture used while Lily wears item 1 or 2.
    /// </summary>
    public Texture transText;
    public bool innaChoose;
    public bool lilyChoose;
    public bool tommyChoose;

    public GameObject maskObject;
    public GameObject mask3dModel;
    public Texture clothesTextureModel;

    public AudioSource CharSrc;
    public AudioClip assetSnd1, assetSnd2;

    /// <summary>
    /// Indices into changeItems, changeEyesItem and changeHatItem. Each must be in range for its
    /// list.
    /// </summary>
    public int dressIndex;
    public int eyeIndex;
    public int hatIndex;

    public void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Runs each time the object is enabled, so the saved look is reapplied then.
    /// </summary>
    public void OnEnable()
    {
        LoadDress();
    }

    public void AssetSndFun1()
    {
        CharSrc.PlayOneShot(assetSnd1);
    }

    public void AssetSndFun2()
    {
        CharSrc.PlayOneShot(assetSnd2);
    }

    #region load wardrobe
    public void LoadDress()
    {
        // LoadDress reads these three fixed keys, while MaskChange writes nameCharacter + "mask".
        inaMask = PlayerPrefs.GetInt("Innamask");
        tommyMask = PlayerPrefs.GetInt("Tommymask");
        lilyMask = PlayerPrefs.GetInt("Lilymask");

        // Missing keys read as 0. The eye index comes from the "lastUsedOutfit" key.
        dressIndex = PlayerPrefs.GetInt("lastUsedDress" + nameCharacter);
        eyeIndex = PlayerPrefs.GetInt("lastUsedOutfit" + nameCharacter);
        if (innaChoose)
        {
            // When the mask flag is set, no dress is applied and the body texture is left alone.
            // Eyes and hat are still applied below.
            if (inaMask == 0)
            {
                if (maskObject != null)
                {
                    maskObject.SetActive(false);
                }
                if (mask3dModel != null)
                {
                    mask3dModel.SetActive(false);
                }
                // For Inna the first four items are objects, so changeItems needs at least four
                // entries. An index below 4 shows that object along with its texture. Higher
                // indices use the texture only.
                for (int i = 0; i < 4; i++)
                {
                    changeItems[i].objectModel.SetActive(false);
                }

                if (dressIndex < 4)
                {
                    changeItems[dressIndex].objectModel.SetActive(true);
                    mainMaterial.mainTexture = changeItems[dressIndex].wardrobeTexture;
                }
                else
                {
                    mainMaterial.mainTexture = changeItems[dressIndex].wardrobeTexture;
                }
            }
        }
        else if (lilyChoose)
        {
            if (lilyMask == 0)
            {
                if (maskObject != null)
                {
                    maskObject.SetActive(false);
                }
                if (mask3dModel != null)
                {
                    mask3dModel.SetActive(false);
                }

                // For Lily, items 1 and 2 are overlay objects. A dressIndex of 2 shows item 2 and
                // puts transText on the body. An index of 0 or 3 and up uses that item's texture,
                // and item 0's object is never touched.
                changeItems[1].objectModel.SetActive(false);
                changeItems[2].objectModel.SetActive(false);
                if (dressIndex < 3 && dressIndex > 0)
                {
                    changeItems[dressIndex].objectModel.SetActive(true);
                    mainMaterial.mainTexture = transText;
                }
                else
                {
                    mainMaterial.mainTexture = changeItems[dressIndex].wardrobeTexture;
                }
            }
        }
        else if (tommyChoose)
        {
            if (tommyMask == 0)
            {
                if (maskObject != null)
                {
                    maskObject.SetActive(false);
                }
                if (mask3dModel != null)
                {
                    mask3dModel.SetActive(false);
                }
                // Tommy uses the texture only.
                mainMaterial.mainTexture = changeItems[dressIndex].wardrobeTexture;
            }
        }
        else
        {
            // Any other character skips the mask check and uses the texture only.
            mainMaterial.mainTexture = changeItems[dressIndex].wardrobeTexture;
        }

        mainEye.mainTexture = changeEyesItem[eyeIndex].wardrobeTexture;

        hatIndex = PlayerPrefs.GetInt("lastUsedHair" + nameCharacter);
        // Destroy takes effect at the end of the frame, so childCount and the child indices stay
        // stable during this loop.
        for (int i = 0; i < hatParent.transform.childCount; i++)
        {
            Destroy(hatParent.transform.GetChild(i).gameObject);
        }
        // Requires hatIndex to be a valid changeHatItem index.
        Instantiate(changeHatItem[hatIndex].hatsPrefab, hatParent.transform);
    }
    #endregion
    #region previous , next change function
    /// <summary>
    /// currentItem must be a valid changeItems index. dressIndex is updated but not saved to
    /// PlayerPrefs here.
    /// </summary>
    public void Next(int currentItem)
    {
        // Hides all four Inna objects so that only the chosen one can show.
        if (innaChoose)
        {
            for (int i = 0; i < 4; i++)
            {
                changeItems[i].objectModel.SetActive(false);
            }
        }
        // Lily's items 1 and 2 return early with transText on the body, as in LoadDress.
        if (lilyChoose)
        {
            changeItems[1].objectModel.SetActive(false);
            changeItems[2].objectModel.SetActive(false);
            if (currentItem < 3 && currentItem > 0)
            {
                changeItems[currentItem].objectModel.SetActive(true);
                mainMaterial.mainTexture = transText;
                // Worn over transText, as LoadDress restores them.
                dressIndex = currentItem;
                return;
            }
            else
            {
                mainMaterial.mainTexture = changeItems[dressIndex].wardrobeTexture;
            }
        }
        // An item with changeobject false also shows its object. An item with it true only changes
        // the texture.
        if (!changeItems[currentItem].changeobject)
        {
            changeItems[currentItem].objectModel.SetActive(true);
            mainMaterial.mainTexture = changeItems[currentItem].wardrobeTexture;
        }
        else
        {
            mainMaterial.mainTexture = changeItems[currentItem].wardrobeTexture;
        }
        dressIndex = currentItem;
    }

    /// <summary>
    /// Same as Next.
    /// </summary>
    public void Previous(int currentItem)
    {
        if (innaChoose)
        {
            for (int i = 0; i < 4; i++)
            {
                changeItems[i].objectModel.SetActive(false);
            }
        }
        // Lily's items 1 and 2 return early with transText, as in Next.
        if (lilyChoose)
        {
            changeItems[1].objectModel.SetActive(false);
            changeItems[2].objectModel.SetActive(false);
            if (currentItem < 3 && currentItem > 0)
            {
                changeItems[currentItem].objectModel.SetActive(true);
                mainMaterial.mainTexture = transText;
                dressIndex = currentItem;
                return;
            }
        }
        if (!changeItems[currentItem].changeobject)
        {
            changeItems[currentItem].objectModel.SetActive(true);
            mainMaterial.mainTexture = changeItems[currentItem].wardrobeTexture;
        }
        else
        {
            mainMaterial.mainTexture = changeItems[currentItem].wardrobeTexture;
        }
        dressIndex = currentItem;
    }

    /// <summary>
    /// Sets the eye texture and index. NextEyes and PreviousEyes do the same, and neither saves the
    /// index.
    /// </summary>
    public void NextEyes(int currentItem)
    {
        mainEye.mainTexture = changeEyesItem[currentItem].wardrobeTexture;
        eyeIndex = currentItem;
    }

    public void PreviousEyes(int currentItem)
    {
        mainEye.mainTexture = changeEyesItem[currentItem].wardrobeTexture;
        eyeIndex = currentItem;
    }

    /// <summary>
    /// Replaces any current hat with the chosen prefab. NextHat and PreviousHat do the same, and
    /// neither saves the index.
    /// </summary>
    public void NextHat(int currentItem)
    {
        for (int i = 0; i < hatParent.transform.childCount; i++)
        {
            Destroy(hatParent.transform.GetChild(i).gameObject);
        }
        Instantiate(changeHatItem[currentItem].hatsPrefab, hatParent.transform);
        hatIndex = currentItem;
    }

    public void PreviousHat(int currentItem)
    {
        for (int i = 0; i < hatParent.transform.childCount; i++)
        {
            Destroy(hatParent.transform.GetChild(i).gameObject);
        }
        Instantiate(changeHatItem[currentItem].hatsPrefab, hatParent.transform);
        hatIndex = currentItem;
    }

    #endregion

    #region Masks
    /// <summary>
    /// Saves the flag under nameCharacter + "mask". If deftexture and clothesTextureModel are both
    /// set, clothesTextureModel is applied last and wins.
    /// </summary>
    public void MaskChange()
    {
        PlayerPrefs.SetInt(nameCharacter + "mask", 1);
        if (deftexture != null)
        {
            mainMaterial.mainTexture = deftexture;
        }

        if (maskObject != null)
        {
            // The hat is removed only when there is a maskObject to show.
            for (int i = 0; i < hatParent.transform.childCount; i++)
            {
                Destroy(hatParent.transform.GetChild(i).gameObject);
            }
            maskObject.SetActive(true);
        }

        if (mask3dModel != null)
        {
            // The same Inna and Lily overlay objects are hidden so they do not show with the 3D
            // mask.
            if (innaChoose)
            {
                for (int i = 0; i < 4; i++)
                {
                    changeItems[i].objectModel.SetActive(false);
                }
            }
            if (lilyChoose)
            {
                changeItems[1].objectModel.SetActive(false);
                changeItems[2].objectModel.SetActive(false);
            }

            mask3dModel.SetActive(true);
        }

        if (clothesTextureModel != null)
        {
            mainMaterial.mainTexture = clothesTextureModel;
        }
    }

    /// <summary>
    /// Clears all three saved mask flags without changing what is shown, and the next LoadDress
    /// applies dresses again. Unity also calls a method named Reset in the editor when the
    /// component is added or reset, which clears the flags then too.
    /// </summary>
    public void Reset()
    {
        PlayerPrefs.SetInt("Innamask", 0);
        PlayerPrefs.SetInt("Tommymask", 0);
        PlayerPrefs.SetInt("Lilymask", 0);
    }
    #endregion
}
