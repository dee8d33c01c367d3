/*
 * A swiper list entry that shows one owned mask by its list index: icon, name with level, grade
 * label and an equipped mark for the current deck. Outside MaskManager's clean mode, selecting
 * scales the entry up and Go opens it through MaskManager; in clean mode, selecting toggles a
 * check image and updates the total price instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaskList : SwiperListBase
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
    /// Scales for unselected and selected entries, set in Awake.
    /// </summary>
    private Vector2 ov;
    private Vector2 tv;
    private Image back;

    public Image selectImg;
    public DataObtainMask data;

    private int ObtainIndex;
    void Awake()
    {
        rect = GetComponent<RectTransform>();
        back = GetComponent<Image>();

        ov = new Vector2(0.6f, 0.6f);
        tv = new Vector2(1.0f, 1.0f);
    }

    /// <summary>
    /// Each frame closes 20 percent of the gap to the target scale, so going from 0.6 toward 1 the
    /// scale reads 0.68 after one frame; in clean mode the scale is left as it is.
    /// </summary>
    void Update()
    {
        if (MaskManager.Instance.isCleanMode)
            return;

        if (mIsSelect)
            transform.localScale = Vector2.Lerp(transform.localScale, tv, 0.2f);
        else
            transform.localScale = Vector2.Lerp(transform.localScale, ov, 0.2f);
    }

    /// <summary>
    /// Expects index to be a valid list position, since Get returns null otherwise and the icon
    /// lookup needs the mask.
    /// </summary>
    public override void Init(int index)
    {
        base.Init(index);

        ObtainIndex = index;
        data = DataObtainMask.Get(ObtainIndex);
        skillIcon.sprite = data.Data.sprite;

        if (ObtainIndex == DataObtainMask.UseIndex)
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

    void Mark()
    {
        useMark.gameObject.SetActive(true);
    }

    void Unmark()
    {
        useMark.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the check image either way; when flag is true it shows the background and sets the
    /// scale to 1, which Update then leaves alone in clean mode.
    /// </summary>
    public void ToggleClean(bool flag)
    {
        selectImg.enabled = false;

        if (flag)
        {
            back.enabled = true;
            transform.localScale = Vector2.one;
        }
        else
        {
            back.enabled = false;
        }
    }

    /// <summary>
    /// In clean mode a tap toggles the check image and reprices; otherwise the icon stops catching
    /// raycasts until Unselect turns them back on.
    /// </summary>
    public override void Select()
    {
        if (MaskManager.Instance.isCleanMode)
        {
            selectImg.enabled = !selectImg.enabled;
            MaskManager.Instance.UpdateTotalPrice();
        }
            
        else
        {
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

        if (!MaskManager.Instance.isCleanMode)
        {
            MaskManager.Instance.Go(index);
        }
    }
}
