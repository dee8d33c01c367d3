/*
 * Shows a six-page tip sequence: Init opens the canvas at page 0, and each Next call moves one
 * page forward and hides the canvas after the last. Titles and texts come from consecutive
 * localized string ids, so page 5 uses 372 and 378, and imgArray needs six sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClanTip : MonoBehaviour
{
    public Text title;
    public Image image;
    public Sprite[] imgArray;
    public Text content;
    int currentIndex;

    public void Init()
    {
        GetComponent<Canvas>().enabled = true;
        currentIndex = 0;
        title.text = GetTitleString(currentIndex);
        image.sprite = imgArray[currentIndex];
        content.text = GetContextString(currentIndex);
    }

    public void Next()
    {
        currentIndex++;

        if (currentIndex == 6)
        {
            GetComponent<Canvas>().enabled = false;
            currentIndex = 0;
            return;
        }
        title.text = GetTitleString(currentIndex);
        image.sprite = imgArray[currentIndex];
        content.text = GetContextString(currentIndex);
    }

    string GetTitleString(int index)
    {
        return LocalizeManager.instance.GetString(367 + index);
    }

    string GetContextString(int index)
    {
        return LocalizeManager.instance.GetString(373 + index);
    }
}
