using UnityEngine;

public class ChapterScript : MonoBehaviour {

	public static ChapterScript Instance;

	public GameObject firstPassage;  // first passage to start when book is loaded

	public static PassagScript currentPassage; // reference to current passage

	void OnEnable()
	{
		Instance = this;
	}
	public void ContinueChapter(string passageName)
	{
		// passageName must match a direct child of this object; Transform.Find returns null
		// otherwise.
		transform.Find (passageName).gameObject.SetActive (true);
	}


	/// <summary>
	/// Resets the saved progress key for the current chapter and wipes every character's saved
	/// outfit.
	/// </summary>
	public void StartOver()
	{
		// remove last played passage
		PlayerPrefs.SetString("lastPlayedPassage" + ChapterControl.currentChapterID, "Start");
		// set active first passage in chapter
		firstPassage.SetActive(true);

		GameControl.Instance.EquipDefaultClothes ();
	}
}
