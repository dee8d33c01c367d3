/*
 * Once per real-time second, shows the boost cooldown and makes the button large and clickable
 * only when no time remains. Pressing it asks UnityAdsController to show the boost reward ad.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class AdsBoostIcon : MonoBehaviour
{
    public Text text;
    public Button btn;
    public RectTransform rect;
    Vector2 big = new Vector2(120, 170);
    Vector2 small = new Vector2(90, 120);
    void Awake()
    {
        btn = GetComponent<Button>();
    }
    IEnumerator Start()
    {
        while (true)
        {
            int totalSeconds = UnityAdsController.remainSecondsBoost;
            text.text = UnityAdsController.GetRemainTimeStr(totalSeconds);
            if (totalSeconds <= 0)
            {
                btn.interactable = true;
                rect.sizeDelta = big;
            }
            else
            {
                btn.interactable = false;
                rect.sizeDelta = small;
            }
            // A realtime wait keeps the countdown ticking even if Time.timeScale changes.
            yield return new WaitForSecondsRealtime(1f);
        }
    }

    public void ShowAds()
    {
        UnityAdsController.Instance.ShowRewarAds_Boost();
    }
}
