/*
 * Lets a swipe or tap on a wardrobe control step through one item category (hats, eyes or dresses)
 * on the wardrobe held in GameControl.currentChange, wrapping at both ends and showing the 1-based
 * position in a label. The flags pick the category and are checked in the order hair, outfit,
 * lips, dress, so the first true one wins. GameControl.ShowChangeRoom must have set currentChange
 * before any pointer event arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChangeMenuItemSwap : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

	/// <summary>
	/// Zero-based index into the chosen list; labels always show currentItem + 1.
	/// </summary>
	private int currentItem;

	public bool isHair, isOutfit, isLips, isDress;
	public Text hairText, eyesText, clothesText;
	float startX;


	/// <summary>
	/// Each time the control is enabled, the counter and all three labels are reset so the display
	/// matches index 0, whichever category this instance drives.
	/// </summary>
	void OnEnable()
	{
		// set items to 0
		if (isHair)
		{
			currentItem = 0;
		}
		else
		if (isOutfit)
		{
			currentItem = 0;
		}
		else
		if (isLips)
		{
			currentItem = 0;
		}
		else
		if (isDress)
		{
			currentItem = 0;
		}

		// set ui text to 1
		hairText.text = "1";
		eyesText.text = "1";
		clothesText.text = "1";
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Stored on press and compared on release to get the swipe direction.
		startX = eventData.position.x;
	}

	/// <summary>
	/// Release right of the press gives NextItem, left gives PreviousItem, and an exact tap also
	/// gives NextItem. Example: press at x=300, release at x=420 goes forward.
	/// </summary>
	public void OnPointerUp(PointerEventData eventData)
	{
		if (eventData.position.x > startX)
		{
			NextItem();
		}
		else if(eventData.position.x < startX)
		{
			PreviousItem();
		}
		else
		{
			NextItem();
		}
	}

	public void NextItem()
	{
		currentItem++;


		// this is a hair item
		if (isHair)
		{
			// Wraps forward: with 3 hats, index 2 becomes 3, 3 >= 3 resets it to 0, and the label
			// shows "1".
			if(currentItem >= GameControl.currentChange.changeHatItem.Count)
			{
				currentItem = 0;
			}
			GameControl.currentChange.NextHat(currentItem);

			hairText.text = (currentItem + 1).ToString();
		}
		else
		// this is face item
		if (isOutfit)
		{
			if (currentItem >= GameControl.currentChange.changeEyesItem.Count)
			{
				currentItem = 0;
			}
			GameControl.currentChange.NextEyes(currentItem);

			eyesText.text = (currentItem + 1).ToString();
		}
		else
		// lips
		if (isLips)
		{
		}
		else
		// dresses
		if (isDress)
		{
			if (currentItem >= GameControl.currentChange.changeItems.Count)
			{
				currentItem = 0;
			}
			GameControl.currentChange.Next (currentItem);

			clothesText.text = (currentItem + 1).ToString();

			// Restarts the character's idle state after each dress change.
			GameControl.currentChange.GetComponent<Animator>().Play("asset iddle");
		}
	}

	public void PreviousItem()
	{
		currentItem--;


		//hair items
		if (isHair)
		{
			if (currentItem < 0)
			{
				// Wraps backward: with 3 hats, index 0 becomes -1, is set to 2, and the label
				// shows "3".
				currentItem = GameControl.currentChange.changeHatItem.Count - 1;
			}
			GameControl.currentChange.PreviousHat(currentItem);

			hairText.text = (currentItem + 1).ToString();
		}
		else
		// face items
		if (isOutfit)
		{
			if (currentItem < 0)
			{
				currentItem = GameControl.currentChange.changeEyesItem.Count - 1;
			}
			GameControl.currentChange.PreviousEyes(currentItem);

			eyesText.text = (currentItem + 1).ToString();
		}
		else
		// lips
		if (isLips)
		{
			// Passes the decremented index straight to GameControl.ChangeLips, which stores it as
			// lipsID.
			GameControl.Instance.ChangeLips (currentItem);
		}
		else
		// dresses
		if (isDress)
		{
			if (currentItem < 0)
			{
				currentItem = GameControl.currentChange.changeItems.Count - 1;
			}
			GameControl.currentChange.Previous(currentItem);

			clothesText.text = (currentItem + 1).ToString();

			GameControl.currentChange.GetComponent<Animator>().Play("asset iddle");
		}
	}
}
