using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Result screen after a fail. The clan raid variant shows the raid's total damage panel
/// (ClanattackManager.textTotalDamageAtEnd) in place of the retry buttons.
/// </summary>
public class FailCanvas : MonoBehaviour {
    public Text uiTitle = null;
    public GameObject normalObj;
    public GameObject clanObj;
    Canvas canvas = null;

    private void Awake() {
        canvas = GetComponent<Canvas>();
    }

    public void Set(string title) {
        uiTitle.text = title;
        normalObj.SetActive(true);
        clanObj.SetActive(false);
    }

    public void SetClan(string title) {
        uiTitle.text = title;
        normalObj.SetActive(false);
        clanObj.SetActive(true);
    }

    public void Open() {
        canvas.enabled = true;
    }
}
