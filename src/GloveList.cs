/*
 * Each owned-glove entry in the swiper list shows its name, level, grade and equipped mark, and
 * grows toward full size while selected. GloveManager's clean mode changes how a tap works: it
 * toggles a selection mark and refreshes the total price instead of opening the glove.
 */
using UnityEngine;
using UnityEngine.UI;

public class GloveList : SwiperListBase
{
    private RectTransform rect;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private GameObject useMark;
    [SerializeField]
    private Image skillIcon;
    [SerializeField]
    private Text grade;
    /// <summary>
    /// Scale targets: ov for an unselected entry, tv for the selected one.
    /// </summary>
    private Vector2 ov, tv;
    private Image back;

    public Image selectImg;

    public DataObtainGlove data;
    private int ObtainIndex;

    private void Awake()
    {
        rect = GetComponent<RectTransform>();
        back = GetComponent<Image>();
        ov = new Vector2(0.6f, 0.6f);
        tv = new Vector2(1f, 1f);
    }

    private void Update()
    {
        // In clean mode the scale is left alone; ToggleClean(true) sets it to 1.
        if (GloveManager.Instance.isCleanMode)
            return;

        if (mIsSelect)
        {
            // Closes 20% of the gap each frame, e.g. 0.6 grows to 0.68, then 0.744, then 0.795.
            transform.localScale = Vector2.Lerp(transform.localScale, tv, 0.2f);
        }
        else
        {
            transform.localScale = Vector2.Lerp(transform.localScale, ov, 0.2f);
        }
    }

    /// <summary>
    /// The list index is used directly as the owned-glove index. The use mark shows only on the
    /// equipped glove.
    /// </summary>
    public override void Init(int index)
    {
        base.Init(index);
        ObtainIndex = index;
        data = DataObtainGlove.Get(ObtainIndex);
        skillIcon.sprite = data.Data.sprite;
        
        if (ObtainIndex == DataObtainGlove.UseIndex)
        {
            Mark();
        }
        else
        {
            Unmark();
        }
        levelText.text = data.Data.name + "\n<size=20>Lv." + data.Level + "</size>";
        grade.text = data.GradeText();
        grade.color = data.GradeColor();
    }

    private void Mark()
    {
        useMark.gameObject.SetActive(true);
    }

    private void Unmark()
    {
        useMark.gameObject.SetActive(false);
    }

    public void ToggleClean(bool flag)
    {
        // Switching mode in either direction clears the mark; the background image shows only in
        // clean mode.
        selectImg.enabled = false;
        if(flag)
        {
            back.enabled = true;
            transform.localScale = Vector2.one;
        }
        else
        {
            back.enabled = false;
        }

    }

    public override void Select()
    {
        if (GloveManager.Instance.isCleanMode)
        {
            // The manager recomputes the total price after the mark changes.
            selectImg.enabled = !selectImg.enabled;
            GloveManager.Instance.UpdateTotalPrice();
        }
        else
        {
            // Turned back on in Unselect.
            skillIcon.raycastTarget = false;
        }
        base.Select();
    }

    public void ForceSelect(bool flag)
    {
        selectImg.enabled = flag;
    }

    public override void Unselect()
    {
        skillIcon.raycastTarget = true;
        base.Unselect();
    }

    public override void Go()
    {
        Select();
        // Go always selects, but only opens the glove outside clean mode.
        if(!GloveManager.Instance.isCleanMode)
            GloveManager.Instance.Go(index);
    }
}
