/*
 * Sets this object's Text, once at start, to the current language's string under index.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeString : MonoBehaviour {

    public int index;

    // Use this for initialization
    void Start () {
        if (GetComponent<Text>() != null)
        {
            // An index below the table's entry count is looked up. Any other index logs an error
            // and leaves the text unchanged.
            if (index < LocalizeManager.instance.languageDic[LocalizeManager.instance.currentLanguage].Count)
            {
                GetComponent<Text>().text = LocalizeManager.instance.languageDic[LocalizeManager.instance.currentLanguage][index];
            }
            else
            {
                Debug.LogError("" + name + ", " + index + " is Not Loclized!");
            }
        }
    }
}
