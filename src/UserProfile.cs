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

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void Get(int mbNo)
    {
        // The reply uses the same keys as the member's own load.php record.
        NetworkingManager.Instance.GetMember(mbNo, result =>
        {
            nicknameText.text = result[Const.NICKNAME].ToString();
            levelText.text = "Lv." + result[Const.LEVEL];
            challengeLevelText.text = long.Parse(result["challenge_best_level"].ToString()).ToString("N0");
            rootCanvas.enabled = true;
        });
    }
}
