using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tab of the menu's bottom bar; PageManager lights the tab of the page it opens through
/// GameManager.bottomMenu.
/// </summary>
public class BottomMenu : MonoBehaviour
{
    public GameObject bottomBarObj;
    public Text titleText;
    public Animator anim;

    public void BottomActive(bool isOn)
    {
        if (bottomBarObj) {
            bottomBarObj.SetActive(isOn);
        }

        if (titleText) {
            titleText.color = isOn ? Color.white : Color.gray;
        }

        if (anim) {
            anim.enabled = isOn;
        }
    }
}
