using UnityEngine;
using UnityEngine.UI;
using ScottGarland;

/// <summary>
/// Result screen after a clear: the stage title with either the rewards paid or the box won.
/// Its buttons call the scene's IngameManagerBase GoLobby, Retry and NextStage.
/// </summary>
public class ClearCanvas : MonoBehaviour {
    public Text uiTitle = null;
    /// <summary> 보상 : 코인, 다이아, 토큰, 경험치 </summary>
    public Text uiCoin = null;
    public Text uiCash = null;
    public Text uiToken = null;
    public Text uiExp = null;
    public GameObject rewardObj;
    /// <summary> 도전 보상 상자 </summary>
    public GameObject boxObj;
    public Image boxImage;
    public Text boxName;
    /// <summary> 맵을 다 깼을 때 숨기는 다음 스테이지 버튼들 </summary>
    public GameObject[] nextOtherBtns;
    Canvas canvas = null;

    private void Awake() {
        canvas = GetComponent<Canvas>();
    }

    public void Set(string title) {
        uiTitle.text = title;
    }

    public void HideNextOtherBtns() {
        for (int i = 0; i < nextOtherBtns.Length; i++) {
            nextOtherBtns[i].SetActive(false);
        }
    }

    public void Open(long coin, int cash, int token, BigInteger exp) {
        uiCoin.text = LocalizeManager.GetNumText(coin);
        uiCash.text = cash.ToString("N0");
        uiToken.text = token.ToString("N0");
        uiExp.text = LocalizeManager.GetNumText(exp);
        rewardObj.SetActive(true);
        boxObj.SetActive(false);
        canvas.enabled = true;
    }

    public void Open() {
        rewardObj.SetActive(false);
        boxObj.SetActive(false);
        canvas.enabled = true;
    }

    public void Open(DataObtainBox box) {
        boxImage.sprite = box.Data.sprite;
        boxName.text = box.Data.name;
        rewardObj.SetActive(false);
        boxObj.SetActive(true);
        canvas.enabled = true;
    }
}
