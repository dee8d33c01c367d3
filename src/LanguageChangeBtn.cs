/*
 * A language option button that hands itself to its panel when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageChangeBtn : MonoBehaviour 
{
    public SystemLanguage language;
    public LanguagePanel panel;
    public Image image;
    public GameObject arrowObj;

    public void Btn()
    {
        panel.ChangeLanguage(this);
    }
}
