/*
 * Drives a collapsible language picker. Start waits for localization setup, selects the button
 * matching the current language and then shows the inner panel. While the list is collapsed,
 * clicking any button only expands it. While it is expanded, a click moves that button to the top,
 * marks it with its arrow, sets the language, refreshes four labels and collapses the list again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

public class LanguagePanel : MonoBehaviour 
{
    public List<LanguageChangeBtn> btnList;
    /// <summary>
    /// Starts true, so the first ChangeLanguage call from Start applies the language and then
    /// collapses the list.
    /// </summary>
    private bool isActive = true;
    public GameObject inPanelObj;
    public Text localize414;
    public Text localize415;
    public Text localize85;
    public Text localize416;

    IEnumerator Start()
    {
        yield return new WaitUntil(() => LocalizeManager.instance.languageSettingComplete);
        
        for(int i = 0; i<btnList.Count; i++)
        {
            if (btnList[i].language == LocalizeManager.instance.currentLanguage)
            {
                ChangeLanguage(btnList[i]);
            }
        }

        inPanelObj.SetActive(true);
    }

    public void ChangeLanguage(LanguageChangeBtn btn)
    {
        if(!isActive)
        {
            ActivePanel();
            return;
        }

        foreach(var b in btnList)
        {
            b.arrowObj.SetActive(false);
        }
        // Sibling index 0 is the one entry ActivePanel keeps visible when collapsed.
        btn.transform.SetSiblingIndex(0);
        btn.arrowObj.SetActive(true);
        LocalizeManager.instance.currentLanguage = btn.language;
        localize414.text = LocalizeManager.instance.GetString(414) + ": ";
        localize415.text = LocalizeManager.instance.GetString(415) + ": ";
        localize416.text = LocalizeManager.instance.GetString(416);
        localize85.text = LocalizeManager.instance.GetString(85);
        ActivePanel();
    }

    public void ActivePanel()
    {
        isActive = !isActive;

        if(isActive)
        {
            foreach (var b in btnList)
            {
                b.gameObject.SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i<btnList.Count; i++)
            {
                // Shows only the button now at sibling index 0, which is the last one chosen.
                btnList[i].gameObject.SetActive(btnList[i].transform.GetSiblingIndex() == 0);
            }
        }
    }
}
