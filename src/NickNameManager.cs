/*
 * Handles the nickname change form. Start decides whether a change costs cash: it is free only
 * while the player's nickname is empty. ChangeNickname rejects empty input and names over eight
 * characters with localized alerts. When a fee applies and the player can afford it, it deducts
 * the cost locally and sends the name with that amount. With too little cash it only shows an
 * alert. Free changes send 0 as the cost.
 */
using UnityEngine;
using UnityEngine.UI;

public class NickNameManager : MonoBehaviour
{
    private int needCash = 100;
    private bool isNeedCash;
    public GameObject cashBtn;
    public GameObject noCashBtn;
    public InputField inputField;

    void Start()
    {
        isNeedCash = !GameManager.Instance.nickname.Equals(string.Empty);
        cashBtn.SetActive(isNeedCash);
        noCashBtn.SetActive(!isNeedCash);
    }

    public void ChangeNickname()
    {
        if(string.IsNullOrEmpty(inputField.text))
        {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(242));
        }
        else if (inputField.text.Length > 8)
        {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(243));
        }
        else
        {
            if (isNeedCash)
            {
                if (GameManager.Instance.Cash >= needCash)
                {
                    // The cash is taken here before the save request goes out; the same amount is
                    // passed along with it.
                    GameManager.Instance.Cash -= needCash;
                    NetworkingManager.Instance.StartSaveNickName(inputField.text, needCash);
                }
                else
                    GameManager.Instance.Alert(LocalizeManager.instance.GetString(33));
            }
            else
                NetworkingManager.Instance.StartSaveNickName(inputField.text, 0);
        }
    }
}
