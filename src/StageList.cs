/*
 * One stage entry in the stage swiper: it eases its scale toward full size while selected and
 * toward a third otherwise, dims stages past the unlocked one, and forwards a tap to StageManager.
 */
using UnityEngine;
using UnityEngine.UI;


public class StageList : SwiperListBase
{
    RectTransform rect;
    Text text;

    static Color gray = new Color(0f, 0f, 0f, 0.15f);

    void Awake()
    {
        rect = GetComponent<RectTransform>();
        text = GetComponent<Text>();
    }
    void Update()
    {
        if (mIsSelect == true)
        {
            // Covers 30 percent of the remaining distance each frame, so the scale settles
            // smoothly instead of snapping.
            transform.localScale = Vector3.one * Mathf.Lerp(transform.localScale.x, 1f, 0.3f);
        }
        else
        {
            transform.localScale = Vector3.one * Mathf.Lerp(transform.localScale.x, 0.33f, 0.3f);
        }
    }
    public override void Init(int index)
    {
        base.Init(index);
        // Compares the frontier stage's data index with this entry's swiper position.
        if (DataMap.CurrentMap.ChallengeableStage.index >= index)
        {
            text.color = Color.black;
        }
        else
        {
            text.color = gray;
        }
    }
    public override void Select()
    {
        text.raycastTarget = false;
        base.Select();
    }
    public override void Unselect()
    {
        text.raycastTarget = true;
        base.Unselect();
    }
    public override void Go()
    {
        StageManager.Instance.Go(index);
    }
}
