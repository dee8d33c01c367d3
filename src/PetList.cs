/*
 * Swiper entry for one owned pet, filled by Init from the DataObtainPet at the same index, with a
 * mark when that pet is equipped. Outside clean mode it grows to full size while selected and
 * shrinks to 0.6 otherwise. In clean mode PetManager uses copies of this entry, whose highlight
 * image toggles each pet in or out of the disassembly set.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetList : SwiperListBase
{
    new RectTransform rect;
    [SerializeField]
    Text levelText;
    [SerializeField]
    GameObject useMark;
    UnityEngine.Vector2 ov;
    UnityEngine.Vector2 tv;
    [SerializeField]
    private Image skillIcon;
    [SerializeField]
    private Text grade;
    public DataObtainPet data;
    int ObtainIndex;
    Image back;
    public Image selectImg;
    private void Awake()
    {
        rect = GetComponent<RectTransform>();
        back = GetComponent<Image>();
        ov = new UnityEngine.Vector2 (0.6f, 0.6f);
        tv = new UnityEngine.Vector2(1, 1);
    }

    private void Update()
    {
        // Clean mode freezes the scale, which ToggleClean sets to 1.
        if(PetManager.Instance.isCleanMode)
        {
            return;
        }
        if (mIsSelect)
        {
            // Moves 20% of the remaining gap each frame, so from 0.6 the scale goes to 0.68, then
            // 0.744, easing toward 1.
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
        ObtainIndex = index;
        data = DataObtainPet.Get(ObtainIndex);
        skillIcon.sprite = data.Data.sprite;
        if (ObtainIndex == DataObtainPet.UseIndex)
        {
            Mark();
        }
        else
        {
            Unmark();
        }

        levelText.text = data.Data.name;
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
    /// Prepares a copy for the disassembly list: it starts unhighlighted, and when flag is true its
    /// background image is on and it is at full scale.
    /// </summary>
    public void ToggleClean(bool flag)
    {
        selectImg.enabled = false;
        if (flag)
        {
            back.enabled = true;
            transform.localScale = UnityEngine.Vector2.one;
        }
        else
        {
            back.enabled = false;
        }
    }

    /// <summary>
    /// Sets only the highlight; the caller recomputes the price afterwards, as Filter does.
    /// </summary>
    public void ForceSelect(bool flag)
    {
        selectImg.enabled = flag;
    }

    public override void Select()
    {
        if (PetManager.Instance.isCleanMode)
        {
            // In clean mode a tap flips the highlight, and the total is recounted from all
            // highlights.
            selectImg.enabled = !selectImg.enabled;
            PetManager.Instance.UpdateTotalPrice();
        }
        else
        {
            skillIcon.raycastTarget = false;
        }
        base.Select();
    }

    public override void Unselect()
    {
        skillIcon.raycastTarget = true;
        base.Unselect();
    }

    /// <summary>
    /// Outside clean mode this also asks PetManager to move the swiper to this entry.
    /// </summary>
    public override void Go()
    {
        Select();
        if (!PetManager.Instance.isCleanMode)
        {
            PetManager.Instance.Go(index);
        }
    }
}
