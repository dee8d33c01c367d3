using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// One persistent instance lives across scene loads. Duplicates created by later scenes destroy
/// themselves in Awake.
/// </summary>
public class GoogleAdsManager : MonoBehaviour {
    public static GoogleAdsManager instance = null;

    public InterstitialAd interstitialAd;

    static int _adsCount;
    const int adsFre = 5;
    public static int buyCash; // 광고제거 구분 0보다 큰 수 일때 구매 후.

    private void Awake() {
        if (instance) {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start() {
        RequestInterstitialAd(); // 시작하자마자 담아놓은다.
    }
    /// <summary>
    /// A previous interstitial still waiting unshown is destroyed before a new one is created and
    /// loaded; a shown one is destroyed when it closes.
    /// </summary>
    public void RequestInterstitialAd() {
        if (this.interstitialAd != null && this.interstitialAd.IsLoaded()) {
            this.interstitialAd.Destroy();
        }

        interstitialAd = new InterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID");

        this.interstitialAd.OnAdClosed += (sender, e) => {
            ((InterstitialAd)sender).Destroy();
        };
        // Load the interstitial with the request.
        this.interstitialAd.LoadAd(this.CreateAdRequest());
    }

    private static int adsCount {
        get { return _adsCount; }
        set { _adsCount = value; }
    }

    public void ShowInterstitialAd() {
        // A positive buyCash marks ad removal as bought. Then matches are not even counted.
        if (buyCash <= 0) { // 제거 구매 안함
            adsCount++;
            // With adsFre 5, ads come on the 4th, 9th, 14th call and so on. If the ad is not
            // loaded, that slot is skipped, yet the count still advances.
            if (adsCount % adsFre == adsFre - 1) {
                if (this.interstitialAd.IsLoaded()) {
                    this.interstitialAd.Show();
                    // The next interstitial is requested right after showing, so a later slot has
                    // one ready.
                    RequestInterstitialAd();
                }
            }
        }
    }

    // Returns an ad request with test devices registered.
    private AdRequest CreateAdRequest() {
        return new AdRequest.Builder()
                .AddTestDevice(AdRequest.TestDeviceSimulator)
                .AddTestDevice("YOUR_TEST_DEVICE_ID")
                .Build();
    }
}
