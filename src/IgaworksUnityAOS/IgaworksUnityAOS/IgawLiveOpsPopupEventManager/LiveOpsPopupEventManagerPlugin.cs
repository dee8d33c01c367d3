/*
 * Wraps an Android-side popup event manager: the constructor looks up Unity's current activity and
 * builds the Java manager object with that activity and a bridge wrapping the given Unity
 * listener, so events from the Java side reach the listener.
 */
namespace IgaworksUnityAOS.IgaworksUnityAOS.IgawLiveOpsPopupEventManager {
    using UnityEngine;

    internal class LiveOpsPopupEventManagerPlugin {

        private AndroidJavaObject popupEventMgrAndroidObject;

        public LiveOpsPopupEventManagerPlugin (IgawLiveOpsPopupUnityEventListener listener) {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            popupEventMgrAndroidObject = new AndroidJavaObject("com.igaworks.unity.plugin.IgawLiveOpsPopupEventManager", currentActivity, new AJPLiveOpsPopupUnityEventListener(listener));
        }

    }
}
