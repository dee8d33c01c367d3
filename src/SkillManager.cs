using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skill page of the character menu: the current deck's skill slots and the info of the skill
/// picked in the list. DeckManager refreshes both when the deck changes.
/// </summary>
public class SkillManager : MonoBehaviour
{
    static SkillManager instance;
    public static SkillManager Instance { get { return instance; } }

    /// <summary> 현재 덱의 스킬 슬롯 (Const.USE_SKILL_LENGTH개) </summary>
    public Image[] usedSkillImages;
    public Sprite emptySlotSprite;

    public Image infoIcon;
    public Text infoLevelText;
    public Text btnUseText;

    int currentIndex = 0;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UpdateGrid();
        SelectCurrentIndex();
    }

    /// <summary>
    /// Slots past DataSkill.UnlockLevel and empty slots show the empty sprite.
    /// </summary>
    public void UpdateGrid()
    {
        for (int i = 0; i < usedSkillImages.Length; i++)
        {
            DataSkill skill = i < DataSkill.UnlockLevel ? DataSkill.UsedSkillAt(i) : null;
            usedSkillImages[i].sprite = skill == null ? emptySlotSprite : SpriteOf(skill);
        }
    }

    public void SelectCurrentIndex()
    {
        Select(currentIndex);
    }

    /// <summary>
    /// A skill list entry's click. The button reads 장착하기 unless the skill sits in the current
    /// deck.
    /// </summary>
    public void Select(int index)
    {
        currentIndex = index;
        DataSkill skill = DataSkill.GetAt(index);
        infoIcon.sprite = SpriteOf(skill);
        infoLevelText.text = "Lv." + Mathf.Max(skill.CurrentLevel, 0);
        btnUseText.text = skill.UsedPos() == -1 ? LocalizeManager.instance.GetString(15) : LocalizeManager.instance.GetString(18);
    }

    static Sprite SpriteOf(DataSkill skill)
    {
        return skill.ReinforceLevel > 0 ? skill.reinforceSprite : skill.sprite;
    }
}
