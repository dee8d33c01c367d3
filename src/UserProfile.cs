using System.Collections;
using System.Collections.Generic;
using GarvaDex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Another player's profile card, fetched from user/get.php by member number and shown on
/// rootCanvas; the back key hides it again.
/// </summary>
public class UserProfile : MonoBehaviour
{
    private static UserProfile instance;
    public static UserProfile Instance { get { return instance; } }

    public Canvas rootCanvas;

    [SerializeField]
    private Text nicknameText;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text challengeLevelText;

    /// <summary>
    /// The looked-up member; mb_no itself is the asking player, as in every request.
    /// </summary>
    const string TARGET_MB_NO = "target_mb_no";

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void Get(int mbNo)
    {
        StartCoroutine(IeGet(mbNo));
    }

    IEnumerator IeGet(int mbNo)
    {
        NETForm form = new NETForm();
        form.AddFieldWithChecksum(Const.MB_NO, GameManager.Instance.MemberNo);
        form.AddFieldWithChecksum(Const.TOKEN, GameManager.Instance.Token);
        form.AddFieldWithChecksum(TARGET_MB_NO, mbNo);
        form.AddChecksum();

        var www = new WWW(Const.URL_BASE + Const.GET_MEMBER_URL, form);
        yield return www;

        var result = MiniJson.Deserialize(www.text) as Dictionary<string, object>;
        if (result == null || !result.ContainsKey(Const.RESULT_CODE))
        {
            NetworkingManager.Instance.NetworkError();
            yield break;
        }
        if (!result[Const.RESULT_CODE].ToString().Equals("200"))
        {
            if (result.ContainsKey(Const.ERROR))
            {
                GameManager.Instance.Alert(result[Const.ERROR].ToString());
            }
            yield break;
        }

        // The reply uses the same keys as the member's own load.php record.
        nicknameText.text = result[Const.NICKNAME].ToString();
        levelText.text = "Lv." + result[Const.LEVEL];
        challengeLevelText.text = long.Parse(result["challenge_best_level"].ToString()).ToString("N0");
        rootCanvas.enabled = true;
    }
}
