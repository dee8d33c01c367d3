/*
 * Picks this object's Image sprite once, at start, from the current language.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeImage : MonoBehaviour {
    /// <summary>
    /// The order is Korean, Japanese, English, Simplified Chinese, Traditional Chinese. All five
    /// slots must be filled, and any other language uses slot 2.
    /// </summary>
    public Sprite[] sprites;

    // Use this for initialization
    void Start () {
        // Without an Image component nothing is changed.
        if (GetComponent<Image>() != null)
        {
            switch (LocalizeManager.instance.currentLanguage)
            {
                case SystemLanguage.Korean:
                    GetComponent<Image>().sprite = sprites[0];
                    break;
                case SystemLanguage.Japanese:
                    GetComponent<Image>().sprite = sprites[1];
                    break;
                case SystemLanguage.English:
                    GetComponent<Image>().sprite = sprites[2];
                    break;
                case SystemLanguage.ChineseSimplified:
                    GetComponent<Image>().sprite = sprites[3];
                    break;
                case SystemLanguage.ChineseTraditional:
                    GetComponent<Image>().sprite = sprites[4];
                    break;
                default:
                    GetComponent<Image>().sprite = sprites[2];
                    break;
            }
        }
    }
}
