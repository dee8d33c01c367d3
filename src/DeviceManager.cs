/*
 * Holds a static iPhone X device flag, which Start resets to false.
 */
using UnityEngine;

public class DeviceManager : MonoBehaviour {

    public static bool deviceIsIphoneX;

    void Start() {
        deviceIsIphoneX = false;
    }
}
