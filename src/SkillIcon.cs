using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skill icon in the auto view. Tapping one picks it as the skill Player_AI casts whenever it is
/// off cooldown; the pick is kept in PlayerPrefs under Const.AutoUsedSkillIndexKey.
/// </summary>
public class SkillIcon : MonoBehaviour
{
    public static SkillIcon selectedSkillIcon = null;

    public Image inner;
    public Image cooldown_in;
    public Image selectImg;

    DataSkill data;

    public bool isCool;
    float cooldownTime;

    /// <summary>
    /// A null skill hides the icon; a hidden icon stays cooling, so auto play never casts it.
    /// </summary>
    public void Init(DataSkill s)
    {
        data = s;
        isCool = data == null;
        cooldown_in.fillAmount = 0;
        selectImg.enabled = false;
        if (data == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        inner.sprite = data.ReinforceLevel > 0 ? data.reinforceSprite : data.sprite;
    }

    /// <summary>
    /// Once made, the pick only moves: Player_AI waits on it.
    /// </summary>
    public void Select()
    {
        SetSelected(this);
        PlayerPrefs.SetInt(Const.AutoUsedSkillIndexKey, data.index);
    }

    public static void SetSelected(SkillIcon icon)
    {
        if (selectedSkillIcon != null)
        {
            selectedSkillIcon.selectImg.enabled = false;
        }
        selectedSkillIcon = icon;
        if (icon != null)
        {
            icon.selectImg.enabled = true;
        }
    }

    /// <summary>
    /// Like BtnSkill.OnTouchDown: nothing is cast while MainManager waits for a skill to end.
    /// </summary>
    public void UseSkill()
    {
        if (MainManager.Instance.isSKillWait)
        {
            return;
        }
        MainManager.Instance.UseSkill(data);
        cooldownTime = 0f;
        isCool = true;
    }

    void Update()
    {
        if (isCool)
        {
            cooldownTime += Time.deltaTime;
            cooldown_in.fillAmount = 1 - (cooldownTime / data.CurrentCooldown);
            if (cooldownTime >= data.CurrentCooldown)
            {
                cooldown_in.fillAmount = 0;
                isCool = false;
            }
        }
    }
}
