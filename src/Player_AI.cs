/*
 * Auto-play controller that follows the main character. While the saved AutoPlayOn setting is on,
 * it attacks, casts the selected skill and walks toward the side with more targets. Start waits
 * one frame, then runs three independent coroutine loops. Each loop reads IsOn on every pass, so
 * switching it off takes effect at each loop's next check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player_AI : MonoBehaviour
{
    public Sprite onSprite;
    public Sprite offSprite;
    public Image onOffImage;
    public AI_Range range;
    public float checkTimeDelay = 0.3f;
    public bool IsOn
    {
        get
        {
            // A missing key reads as 1, so auto-play starts on.
            return PlayerPrefs.GetInt("AutoPlayOn", 1) == 1;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("AutoPlayOn", 1);
            }
            else
            {
                PlayerPrefs.SetInt("AutoPlayOn", 0);
            }
        }
    }

    public void ChangeOnOff()
    {
        IsOn = !IsOn;
        UpdateOnOffImage();
    }

    void UpdateOnOffImage()
    {
        if (IsOn)
        {
            onOffImage.sprite = onSprite;
        }
        else
        {
            onOffImage.sprite = offSprite;
        }
    }

    IEnumerator Start()
    {
        yield return null;
        StartCoroutine(AutoAttack());
        StartCoroutine(CheckTargetRange());
        StartCoroutine(AutoSkill());
        UpdateOnOffImage();
    }

    private void Update()
    {
        transform.position = MainManager.Instance.charactor.transform.position;
    }

    /// <summary>
    /// Runs a four-second cycle: the attack begins only when auto-play is on, but NormalAttackEnd
    /// runs after 3 seconds either way.
    /// </summary>
    IEnumerator AutoAttack()
    {
        while (true)
        {
            if (IsOn)
            {
                MainManager.Instance.NormalAttackStart();
            }
            yield return new WaitForSeconds(3);
            MainManager.Instance.NormalAttackEnd();
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// With no selected skill it checks again every 3 seconds; otherwise it waits out the cooldown
    /// and casts when auto-play is on.
    /// </summary>
    IEnumerator AutoSkill()
    {
        while (true)
        {
            if (SkillIcon.selectedSkillIcon != null)
            {
                yield return new WaitUntil(() => SkillIcon.selectedSkillIcon.isCool == false);
                if (IsOn)
                {
                    SkillIcon.selectedSkillIcon.UseSkill();
                }
                // A ready skill that was not cast (auto off, or a skill still running) would end
                // the wait at once, so a frame passes before the next check.
                yield return null;
            }
            else
            {
                yield return new WaitForSeconds(3);
            }
        }
    }

    IEnumerator CheckTargetRange()
    {
        while (true)
        {
            // Drops inactive targets first, from the end so that RemoveAt does not skip entries.
            for (int i = range.blockList.Count - 1; i >= 0; i--)
            {

                if (!range.blockList[i].gameObject.activeInHierarchy)
                {
                    range.blockList.RemoveAt(i);
                }
            }
            // Ends positive when more targets are left of the character than right of or level
            // with it; 3 left and 1 right gives 2.
            int isLeft = 0;
            for (int i = range.blockList.Count - 1; i >= 0; i--)
            {

                if (range.blockList[i].transform.position.x < MainManager.Instance.charactor.transform.position.x)
                {
                    isLeft++;
                }
                else
                {
                    isLeft--;
                }
            }
           
            if (IsOn)
            {
                // A tie or an empty list moves right.
                if (isLeft > 0)
                {
                    MainManager.Instance.MoveStart(-1);
                }
                else
                {
                    MainManager.Instance.MoveStart(1);
                }
            }
            else
            {
                MainManager.Instance.MoveEnd();
            }
            // Repeats every checkTimeDelay seconds, 0.3 by default.
            yield return new WaitForSeconds(checkTimeDelay);
        }
    }
}
