/*
 * Keeps this object active only when the current language equals activeLanguage, checked once at
 * Start.
 */
using UnityEngine;

public class OnLanguage : MonoBehaviour {
    public SystemLanguage activeLanguage = SystemLanguage.English;

    void Start () {
		gameObject.SetActive(LocalizeManager.instance.currentLanguage == activeLanguage);
    }
}
