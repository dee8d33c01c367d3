using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded Unity Ads: the exp boost ad and the timers of the ads. Remaining seconds are kept as
/// end times on TimeCheckManager.realtimeSinceStartup, so they count down with it.
/// </summary>
public class UnityAdsController : MonoBehaviour
{
    private static UnityAdsController instance;
    public static UnityAdsController Instance { get { return instance; } }

    const string REWARDED_PLACEMENT = "rewardedVideo";

    static int rewardDiaEndAt = -1;
    static int boostEndAt = -1;

    /// <summary> Seconds until the diamond ad can be watched again; 0 or less means ready. </summary>
    public static int remainSecondsRewardDia
    {
        get { return rewardDiaEndAt - TimeCheckManager.realtimeSinceStartup; }
        set { rewardDiaEndAt = TimeCheckManager.realtimeSinceStartup + value; }
    }

    /// <summary> Seconds left of the exp boost; the boost ad can be watched again at 0 or less. </summary>
    public static int remainSecondsBoost
    {
        get { return boostEndAt - TimeCheckManager.realtimeSinceStartup; }
        set { boostEndAt = TimeCheckManager.realtimeSinceStartup + value; }
    }

    /// <summary> Ads watched today. </summary>
    public static int showCount;

    /// <summary> Exp counts twice while the boost runs. </summary>
    public static bool IsAdsBoost { get { return remainSecondsBoost > 0; } }

    void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// "m:ss" style countdown, with hours in front from one hour up; empty once nothing remains.
    /// </summary>
    public static string GetRemainTimeStr(int seconds)
    {
        if (seconds <= 0)
        {
            return string.Empty;
        }
        if (seconds >= Const.HOUR)
        {
            return string.Format("{0}:{1:00}:{2:00}", seconds / Const.HOUR, seconds % Const.HOUR / Const.MINUTE, seconds % Const.MINUTE);
        }
        return string.Format("{0:00}:{1:00}", seconds / Const.MINUTE, seconds % Const.MINUTE);
    }

    /// <summary>
    /// Shows a rewarded ad; watched to the end, it starts the ten-minute exp boost.
    /// </summary>
    public void ShowRewarAds_Boost()
    {
        if (remainSecondsBoost > 0)
        {
            return;
        }
        ShowOptions options = new ShowOptions();
        options.resultCallback = OnBoostAdsResult;
        Advertisement.Show(REWARDED_PLACEMENT, options);
    }

    void OnBoostAdsResult(ShowResult result)
    {
        if (result != ShowResult.Finished)
        {
            return;
        }
        remainSecondsBoost = Const.ADS_BOOST_DURATION_SECONDS;
        showCount++;
        NetworkingManager.Instance.AdShowBoost();
    }

    /// <summary>
    /// Shows a rewarded ad for diamonds once the wait is over (GetDiaCanvas's ad button).
    /// </summary>
    public void ShowRewarAds_Dia()
    {
        if (remainSecondsRewardDia > 0)
        {
            return;
        }
        ShowOptions options = new ShowOptions();
        options.resultCallback = OnDiaAdsResult;
        Advertisement.Show(REWARDED_PLACEMENT, options);
    }

    void OnDiaAdsResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            // The server's reply brings the diamonds, the next wait and the day's count.
            NetworkingManager.Instance.AdShow(reply =>
            {
                remainSecondsRewardDia = int.Parse(reply["show_ads_date"].ToString());
                showCount = int.Parse(reply[Const.SHOWADSCOUNT].ToString());
            });
        }
    }
}
