using UnityEngine;

/// <summary>
/// Turns the book's pages. In FlipMode.RightToLeft, FlipRightPage hides the current page and shows
/// the next one; on the last page it does nothing.
/// </summary>
public class AutoFlip : MonoBehaviour
{
    public static AutoFlip Instance;
    public FlipMode Mode;
    public GameObject[] pages;
    public int currentPage;

    void Awake()
    {
        Instance = this;
    }

    public void FlipRightPage()
    {
        if (Mode == FlipMode.RightToLeft && currentPage < pages.Length - 1)
        {
            pages[currentPage].SetActive(false);
            currentPage++;
            pages[currentPage].SetActive(true);
        }
    }
}
