using UnityEngine;

/// <summary>
/// The get-diamonds window on the home page (reward ad, SNS share). It is made in the start-up
/// scene and kept, so the menu finds the same one.
/// </summary>
public class GetDiaCanvas : MonoBehaviour
{
    private static GetDiaCanvas instance;

    public GameObject snsBtnObj;

    void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        // The window opens from the home page, not by itself.
        GetComponent<Canvas>().enabled = false;
    }

    /// <summary>
    /// The share reward is given once, so the share button shows only until the player has shared.
    /// </summary>
    public void ToggleSns()
    {
        snsBtnObj.SetActive(GameManager.Instance.snsSharedCount == 0);
    }

    public void ShowAds()
    {
        UnityAdsController.Instance.ShowRewarAds_Dia();
    }

    /// <summary>
    /// Opens the share link, then the server counts the share (and pays the first one).
    /// </summary>
    public void ShareSns()
    {
        Application.OpenURL(Const.URL_BASE + Const.URL_SNS_SHARE);
        NetworkingManager.Instance.SnsShareCount(reply =>
        {
            GameManager.Instance.snsSharedCount = int.Parse(reply["sns_share_count"].ToString());
            ToggleSns();
        });
    }
}
