/*
 * On iPhone X devices, this shifts the RectTransform's anchored position by movePosV once at
 * start.
 */
using UnityEngine;

public class Target_IphoneX : MonoBehaviour
{
    public Vector2 movePosV;

    void Start()
    {
        if(DeviceManager.deviceIsIphoneX)
        {
            GetComponent<RectTransform>().anchoredPosition = GetComponent<RectTransform>().anchoredPosition + movePosV;
        }
    }
}
