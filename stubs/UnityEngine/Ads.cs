// Stand-in for the ad SDKs (Google Mobile Ads, Unity Ads) and the Igaworks LiveOps plugin: nothing is shown;
// an interstitial reports closed, a rewarded ad reports watched to the end, LiveOps prints the popup asked for.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        public class Builder
        {
            readonly List<string> testDevices = new List<string>();
            public Builder AddTestDevice(string deviceId) { testDevices.Add(deviceId); return this; }
            /// <summary>
            /// The stored test devices are dropped here, unlike the Google plugin, whose request
            /// carries them.
            /// </summary>
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class InterstitialAd
    {
        bool loaded;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { loaded = true; }
        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { loaded = false; }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed = 0, Skipped = 1, Finished = 2 }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static void Show(string placementId, ShowOptions showOptions)
        {
            // Reports Finished at once with no ad shown, whereas Unity Ads calls back only once
            // the ad ends and may report Skipped or Failed.
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

namespace IgaworksUnityAOS
{
    public static class IgaworksUnityPluginAOS
    {
        public static class LiveOps
        {
            public static void showPopUp(string spaceKey) { Console.WriteLine("LiveOps.showPopUp " + spaceKey); }
        }
    }

    public interface IgawLiveOpsPopupUnityEventListener { }

    public class AJPLiveOpsPopupUnityEventListener
    {
        public AJPLiveOpsPopupUnityEventListener(IgawLiveOpsPopupUnityEventListener listener) { }
    }
}
