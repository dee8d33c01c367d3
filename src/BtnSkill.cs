/*
 * Runs one skill button. A touch down does a normal attack when no DataSkill is set; otherwise it
 * uses the skill through MainManager and, unless a rune roll skips it, starts a cooldown that
 * Update advances each frame until the elapsed time passes data.CurrentCooldown. isDown makes a
 * repeated down or an unmatched up do nothing, and each accepted touch restarts the scale
 * animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BtnSkill : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance: set on a skill use whose data.index is not 1, and nothing here
    /// clears it.
    /// </summary>
    public static BtnSkill lastSkill = null;

    public Image inner;

    [SerializeField]
    Image cooldown;
    [SerializeField]
    Image cooldown_in;

    [SerializeField]
    DataSkill data;

    BoxCollider2D col;

    /// <summary>
    /// Elapsed seconds since the cooldown started, counting up; CooldownClear and CooldownDec act
    /// by pushing it forward.
    /// </summary>
    public float cooldownTime;

    new Transform transform;

    bool isCool;
    bool isDown;

    Coroutine routineBtnAnim;
    public void OnTouchDown()
    {
        if (isDown)
            return;

        isDown = true;
        GameManager.Instance.Vibrate();
        if (data == null)
        {
            MainManager.Instance.NormalAttackStart();
        }
        else
        {
            if (!MainManager.Instance.isSKillWait)
            {
                if (data.index != 1)
                    lastSkill = this;
                MainManager.Instance.UseSkill(data);
                // Only the clause for this skill's id calls GetRuneEff. The rune value minus 1 is
                // compared with a random number in 0..1, so a value of 1.3 skips the cooldown
                // about 30% of the time and a value of 1 or less never does.
                bool skipCooldown =
                    (data.id.Equals("baldo") && RuneEffectManager.Instance.GetRuneEff(1, DataSkill.GetAt(14).id) - 1f > UnityEngine.Random.Range(0, 1f))
                    || (data.id.Equals("adogen") && RuneEffectManager.Instance.GetRuneEff(1, DataSkill.GetAt(2).id) - 1f > UnityEngine.Random.Range(0, 1f))
                    || (data.id.Equals("laser") && RuneEffectManager.Instance.GetRuneEff(1, DataSkill.GetAt(11).id) - 1f > UnityEngine.Random.Range(0, 1f))
                    || (data.id.Equals("daggerstorm") && RuneEffectManager.Instance.GetRuneEff(1, DataSkill.GetAt(6).id) - 1f > UnityEngine.Random.Range(0, 1f));
                if (!skipCooldown)
                {
                    cooldown.enabled = true;
                    col.enabled = false;
                    cooldownTime = 0.0f;
                    isCool = true;
                }
            }
        }

        // Stopping the running animation first keeps a press and a release from scaling the button
        // at the same time.
        if (routineBtnAnim != null)
            StopCoroutine(routineBtnAnim);
        routineBtnAnim = StartCoroutine(BtnAnim());
    }

    public void OnTouchUp()
    {
        if (!isDown)
            return;
        isDown = false;
        if (data == null)
        {
            MainManager.Instance.NormalAttackEnd();
        }
        else
        {
            if (data.index == 10)
                MainManager.Instance.OnepunKeyup();
            else if (data.index == 17)
                MainManager.Instance.WheelKeyUp();
        }

        if (routineBtnAnim != null)
            StopCoroutine(routineBtnAnim);
        routineBtnAnim = StartCoroutine(BtnAnim());
    }

    IEnumerator BtnAnim()
    {
        if (isDown)
        {
            // Each frame closes 10% of the gap to 0.9 (1.0, 0.99, 0.981 and so on) and stops below
            // 0.92. The release branch aims at 1.1 but stops once past 1.0, so the button settles
            // just above 1.
            while (transform.localScale.x >= 0.92f)
            {
                transform.localScale = Vector3.one * Mathf.Lerp(transform.localScale.x, 0.9f, 0.1f);
                yield return null;
            }
        }
        else
        {
            while (transform.localScale.x <= 1.0f)
            {
                transform.localScale = Vector3.one * Mathf.Lerp(transform.localScale.x, 1.1f, 0.1f);
                yield return null;
            }
        }
    }

    IEnumerator Cooldown()
    {
        cooldown.enabled = true;
        col.enabled = false;
        cooldownTime = 0.0f;
        while (cooldownTime <= data.CurrentCooldown)
        {
            cooldown_in.fillAmount = 1 - (cooldownTime / data.CurrentCooldown);
            cooldownTime += 0.1f;
            yield return new WaitForSecondsRealtime(0.1f);
        }
        cooldownTime = data.CurrentCooldown;
        cooldown_in.fillAmount = 0;
        cooldown.enabled = false;
        col.enabled = true;
    }

    void Update()
    {
        if(isCool)
        {
            cooldown_in.fillAmount = 1 - (cooldownTime / data.CurrentCooldown);
            cooldownTime += Time.deltaTime;
        }

        if(data != null)
        {
            if(cooldownTime > data.CurrentCooldown)
            {
                cooldownTime = data.CurrentCooldown;
                cooldown_in.fillAmount = 0;
                cooldown.enabled = false;
                col.enabled = true;
                isCool = false;
            }
        }
    }

    public void Init(DataSkill s)
    {
        data = s;
        if (data == null)
            gameObject.SetActive(false);
        else
        {
            if (data.ReinforceLevel > 0)
            {
                inner.sprite = data.reinforceSprite;
            }
            else
            {
                inner.sprite = data.sprite;
            }
        }
    }

    void Awake()
    {
        col = GetComponent<BoxCollider2D>();
        transform = GetComponent<Transform>();
    }

    public void CooldownClear()
    {
        cooldown_in.fillAmount = 0;
        cooldown.enabled = false;
        col.enabled = true;
        // float.MaxValue makes the next Update see the time past the cooldown and clear isCool.
        // Until then the fill it computes comes out negative, and Image clamps it to 0.
        cooldownTime = float.MaxValue;
    }

    public void CooldownDec(float decRate)
    {
        // With a 10 s cooldown and a decRate of 0.2, 2 s are skipped: elapsed 3 becomes 5 and the
        // fill drops to 0.5.
        cooldownTime += data.CurrentCooldown * decRate;
    }
}
