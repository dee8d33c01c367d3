/*
 * Remembers the display language when it starts and, when ChangeLanguage runs, stores it as
 * LocalizeManager's baseLanguage, the fallback used when the system language is not loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeChangeBtn : MonoBehaviour
{

    public string[] languagesStr;

    public string[] languages;

    private SystemLanguage language;

    // Use this for initialization
    public void Start()
    {
        language = LocalizeManager.instance.currentLanguage;
    }

    public void ChangeLanguage()
    {
        LocalizeManager.instance.baseLanguage = language;
    }
}
