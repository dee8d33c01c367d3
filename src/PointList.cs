/*
 * Swiper entry for one of five stat upgrades, showing the matching DataPoint Info text. Index 0 to
 * 4 maps to damage, attack speed, critical rate, critical damage and coin bonus, and any other
 * index shows an empty label. Selection brings the icon to full opacity and scales the entry
 * toward 1; unselected entries fade to 0.2 opacity and ease toward 0.6.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointList : SwiperListBase
{
    readonly static Color gray = new Color(1, 1, 1, 0.2f);
    new RectTransform rect;
    [SerializeField]
    Text levelText;
    [SerializeField]
    Image skillIcon;
    CanvasGroup skillIconCg;
    UnityEngine.Vector2 ov;
    UnityEngine.Vector2 tv;

    private void Awake()
    {
        rect = GetComponent<RectTransform>();
        skillIconCg = skillIcon.GetComponent<CanvasGroup>();
        ov = new UnityEngine.Vector2(0.6f, 0.6f);
        tv = new UnityEngine.Vector2(1, 1);
    }

    private void Update()
    {
        // Each frame covers 20% of the remaining gap to the target scale.
        if (mIsSelect)
        {
            transform.localScale = UnityEngine.Vector2.Lerp(transform.localScale, tv, 0.2f);
        }
        else
        {
            transform.localScale = UnityEngine.Vector2.Lerp(transform.localScale, ov, 0.2f);
        }
    }

    public override void Init(int index)
    {
        base.Init(index);
        string str = string.Empty;
        switch (index)
        {
            case 0:
                str = DataPoint.DamageInfo;
                break;
            case 1:
                str = DataPoint.AttackSpeedInfo;
                break;
            case 2:
                str = DataPoint.CriRateInfo;
                break;
            case 3:
                str = DataPoint.CriDamageInfo;
                break;
            case 4:
                str = DataPoint.CoinPlusInfo;
                break;
        }
        levelText.text = str;
    }

    public override void Select()
    {
        skillIconCg.alpha = 1;
        // The icon stops taking raycasts while selected, and Unselect turns this back on.
        skillIcon.raycastTarget = false;
        base.Select();
    }

    public override void Unselect()
    {
        skillIconCg.alpha = 0.2f;
        skillIcon.raycastTarget = true;
        base.Unselect();
    }

    /// <summary>
    /// Selects this entry and moves the PointManager swiper to its index.
    /// </summary>
    public override void Go()
    {
        Select();
        PointManager.Instance.Go(index);
    }
}
