/*
 * On iPhone X devices, this replaces the RectTransform's anchored position and size with the
 * inspector values once at start.
 */
using UnityEngine;

public class Target_IphoneX_Size : MonoBehaviour
{
    public Vector2 anchorPosV;
    public Vector2 sizeDelta;
   
    void Start()
    {
        if (DeviceManager.deviceIsIphoneX)
        {
            GetComponent<RectTransform>().anchoredPosition = anchorPosV;
            GetComponent<RectTransform>().sizeDelta = sizeDelta;
        }
    }
}
