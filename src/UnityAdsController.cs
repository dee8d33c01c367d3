using System.Collections;
using System.Collections.Generic;
using GarvaDex;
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
        StartCoroutine(IeSaveBoost());
    }

    /// <summary>
    /// Tells the server the boost ad was watched, so the boost time comes back with the next login.
    /// </summary>
    IEnumerator IeSaveBoost()
    {
        NETForm form = new NETForm();
        form.AddFieldWithChecksum(Const.MB_NO, GameManager.Instance.MemberNo);
        form.AddFieldWithChecksum(Const.TOKEN, GameManager.Instance.Token);
        form.AddChecksum();

        WWW www = new WWW(Const.URL_BASE + Const.URL_AD_SHOW_BOOST, form);
        yield return www;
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
            StartCoroutine(IeSaveDia());
        }
    }

    /// <summary>
    /// The server pays the ad's diamonds within the day's count and answers the next wait and the
    /// count; a refused ad shows the server's error.
    /// </summary>
    IEnumerator IeSaveDia()
    {
        NETForm form = new NETForm();
        form.AddFieldWithChecksum(Const.MB_NO, GameManager.Instance.MemberNo);
        form.AddFieldWithChecksum(Const.TOKEN, GameManager.Instance.Token);
        form.AddChecksum();

        WWW www = new WWW(Const.URL_BASE + Const.URL_AD_SHOW, form);
        yield return www;

        var result = MiniJson.Deserialize(www.text) as Dictionary<string, object>;
        if (result == null || !result.ContainsKey(Const.RESULT_CODE))
        {
            NetworkingManager.Instance.NetworkError();
            yield break;
        }
        if (!result[Const.RESULT_CODE].ToString().Equals("200"))
        {
            GameManager.Instance.Alert(result[Const.ERROR].ToString());
            yield break;
        }
        GameManager.Instance.Cash = int.Parse(result[Const.REMAIN_CASH].ToString());
        remainSecondsRewardDia = int.Parse(result["show_ads_date"].ToString());
        showCount = int.Parse(result[Const.SHOWADSCOUNT].ToString());
    }
}
