using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// One owned rune in the rune grid. RuneManager moves the same cell between its normal, disassemble
/// and mix lists; selectImg marks the cell chosen in each of them.
/// </summary>
public class RuneList : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text grade;
    [SerializeField]
    private GameObject useMark;

    public Image selectImg;
    public DataObtainRune data;

    public void Init(DataObtainRune data)
    {
        this.data = data;
        icon.sprite = data.sprite;
        grade.text = data.GradeText();
        grade.color = data.GradeColor();
        selectImg.enabled = false;
        UpdateUsed();
    }

    /// <summary>
    /// The mark shows while the rune is mounted on the current deck.
    /// </summary>
    public void UpdateUsed()
    {
        useMark.SetActive(data.moutingIndex != -1);
    }

    public void ForceSelect(bool flag)
    {
        selectImg.enabled = flag;
    }

    /// <summary>
    /// In the normal list this sets the highlight. In disassemble or mix mode RuneManager always
    /// passes true for a tap, so a tap toggles the mark instead; in mix mode the count of chosen
    /// runes follows it and stops at the number of mix slots.
    /// </summary>
    public void Select(bool flag)
    {
        RuneManager manager = RuneManager.Instance;
        if (!flag || (!manager.isClearMode && !manager.isMixMode))
        {
            selectImg.enabled = flag;
            return;
        }

        if (selectImg.enabled)
        {
            selectImg.enabled = false;
            if (manager.isMixMode)
                manager.selectCountToMix--;
        }
        else if (!manager.isMixMode)
        {
            selectImg.enabled = true;
        }
        else if (manager.selectCountToMix < manager.mixedRunes.Length)
        {
            selectImg.enabled = true;
            manager.selectCountToMix++;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        RuneManager.Instance.SelectRuneList(this);
    }
}
