using UnityEngine;
using ScottGarland;

/// <summary>
/// Hitbox on the hero, a skill or a pet. The Damaged it touches reads damage first and then isCri,
/// so each read of damage rolls the critical hit for that hit.
/// </summary>
public class Attack : MonoBehaviour
{
    /// <summary> 스킬 아이디 (일반 공격은 빈 문자열) </summary>
    public string skillname = "";
    /// <summary> 넉백 방향, zero면 무작위 </summary>
    public Vector2 vel = Vector2.zero;
    /// <summary> true면 캐릭터 방향과 상관없이 vel 그대로 </summary>
    public bool isForce = false;
    /// <summary> 추가 배율 (원펀 충전, 룬 발동 값, 아르구) </summary>
    public float etc_rate = 1f;

    public bool isCri { get; private set; }

    /// <summary>
    /// Point damage times the gear damage, the skill's level value, etc_rate and the raid's attack
    /// bonus; a critical hit also takes the point and gear critical damage.
    /// </summary>
    public BigInteger damage
    {
        get
        {
            float rate = etc_rate * SkillRate();
            float criRate = DataPoint.CurrentCriRate;
            float criDamage = DataPoint.CurrentCriDamageLevel;

            DataObtainMask usedMask = DataObtainMask.UsedMask();
            if (usedMask != null)
            {
                rate *= usedMask.Damage;
                criRate *= usedMask.CriRate;
                criDamage *= usedMask.CriDamage;
            }
            DataObtainGlove usedGlove = DataObtainGlove.UsedGlove();
            if (usedGlove != null)
            {
                rate *= usedGlove.Damage;
                criRate *= usedGlove.CriRate;
                criDamage *= usedGlove.CriDamage;
            }
            DataObtainCape usedCape = DataObtainCape.UsedCape();
            if (usedCape != null)
            {
                rate *= usedCape.Damage;
                criRate *= usedCape.CriRate;
                criDamage *= usedCape.CriDamage;
            }

            if (ClanattackManager.Instance != null)
            {
                rate *= ClanattackManager.Instance.AttackEff;
            }

            isCri = criRate > Random.Range(0f, 1f);
            if (isCri)
            {
                rate *= criDamage;
            }

            return BigInteger.MultiplyByFloat(DataPoint.CurrentDamage, rate);
        }
    }

    /// <summary>
    /// A hit named after a skill scales with that skill's level value. Dash (1), split (3),
    /// deathmark (5) and argu (19) spend that value elsewhere (cooldown cut, attack rate, mark
    /// multiplier, and etc_rate for argu), so their hits and every other hit use 1.
    /// </summary>
    float SkillRate()
    {
        if (string.IsNullOrEmpty(skillname))
        {
            return 1f;
        }
        DataSkill skill = DataSkill.GetById(skillname);
        if (skill == null)
        {
            return 1f;
        }
        switch (skill.index)
        {
            case 1:
            case 3:
            case 5:
            case 19:
                return 1f;
            default:
                return skill.CurrentDamage;
        }
    }
}
