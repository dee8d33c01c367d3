/*
 * Applies an incoming Attack to a clan boss body. It scales the attack's damage through death
 * mark, rune and active-skill multipliers, and it may use up or create a death mark. It passes the
 * result to the idam health component, then shows a damage number, pushes the body with physics
 * and plays a hit sound. The skill dictionary, deathmark, idam, genNumber, rigid and audioHits
 * come from the Damaged base, and GetDamage first records the attack's skill name through
 * InsertSkillDic. HitEffect keeps a single sprite flash coroutine running, restarting it on each
 * hit.
 */
using System.Collections;
using UnityEngine;
using ScottGarland;

public class Damaged_ClanBoss : Damaged {
    public ClanBlock clanBlock;

    private SpriteRenderer spriteRenderer;

    public override void GetDamage(Attack a) {
        InsertSkillDic(a.skillname);
        BigInteger damage = a.damage;
        bool isDeathmark = false;

        if (deathmark.gameObject.activeInHierarchy) {
            // While the mark is active, every hit is multiplied by the deathmark skill's current
            // damage factor, and the skills at indexes 8 and 14 also take their slot 0 rune
            // factor.
            damage = BigInteger.MultiplyByFloat(damage, DataSkill.GetById("deathmark").CurrentDamage);

            if (a.skillname.Equals(DataSkill.GetAt(8).id))
                damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(0, a.skillname));

            if (a.skillname.Equals(DataSkill.GetAt(14).id))
                damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(0, DataSkill.GetAt(14).id));

            // The mark survives this hit in two cases. In the first, the slot 3 rune belongs to
            // one of the five listed skills and a roll succeeds, where the rune factor minus one
            // is the chance: a factor of 1.25 keeps the mark 25% of the time. In the second, the
            // attack is skill 9 with a reinforce level above zero. In every other case the mark is
            // switched off.
            if ((RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(8).id) ||
                RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(16).id) ||
                RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(6).id) ||
                RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(13).id) ||
                RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(12).id)) &&
                RuneEffectManager.Instance.GetRuneEff(3, a.skillname) - 1f > Random.Range(0f, 1f)) {
            } else if (a.skillname.Equals(DataSkill.GetAt(9).id)
                && DataSkill.GetAt(9).ReinforceLevel > 0) {
            } else {
                deathmark.gameObject.SetActive(false);
            }
            // Set whenever the mark was active at the start of the hit, even if this hit just used
            // it up, so the death-mark sound is chosen below.
            isDeathmark = true;
        }

        // With skill 5 learned, the first rune branch whose roll succeeds places a new mark. The
        // same factor-minus-one chance rule applies, and at most one branch runs per hit.
        if (DataSkill.GetAt(5).CurrentLevel > 0) {
            if (RuneEffectManager.Instance.GetRuneName(1).Equals(DataSkill.GetAt(8).id) &&
                RuneEffectManager.Instance.GetRuneEff(1, a.skillname) - 1f > Random.Range(0f, 1f)) {

                CreateDeathMark();

            } else if (RuneEffectManager.Instance.GetRuneName(2).Equals(DataSkill.GetAt(13).id) &&
                RuneEffectManager.Instance.GetRuneEff(2, a.skillname) - 1f > Random.Range(0f, 1f)) {

                CreateDeathMark();

            } else if (RuneEffectManager.Instance.GetRuneName(1).Equals(DataSkill.GetAt(15).id) &&
                RuneEffectManager.Instance.GetRuneEff(1, a.skillname) - 1f > Random.Range(0f, 1f)) {

                CreateDeathMark();

            } else if (RuneEffectManager.Instance.GetRuneName(1).Equals(DataSkill.GetAt(12).id) &&
                RuneEffectManager.Instance.GetRuneEff(1, a.skillname) - 1f > Random.Range(0f, 1f)) {

                CreateDeathMark();

            }
        }

        // Only one of these three skill-dictionary bonuses applies per hit, checked in this order.
        if (CheckSkillDic("블랙홀")) {
            if (a.skillname.Equals("summon")) {
                damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(2, a.skillname));
            } else if (a.skillname.Equals("daggerstorm")) {
                damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(2, a.skillname));
            } else if (a.skillname.Equals("adogen")) {
                damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(2, a.skillname));
            } else if (a.skillname.Equals("laser")) {
                damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(2, a.skillname));
            } else if (a.skillname.Equals("hellhound")) {
                damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(2, a.skillname));
            } else if (a.skillname.Equals("스카이폴")) {
                damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(2, a.skillname));
            } else if (a.skillname.Equals("토네이도")) {
                // The 토네이도 and poisoncloud hits look up their rune factor under a separate key
                // rather than the skill name itself.
                damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(2, "토네이도2"));
            } else if (a.skillname.Equals("poisoncloud")) {
                damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(2, "poisoncloud2"));
            }
        } else if (CheckSkillDic("rift")) {
            // Multipliers accumulate on a copy that starts at the damage, so the combined
            // factor is applied to damage in one assignment.
            BigInteger air = damage;

            if (a.skillname.Equals("토네이도")) {
                air = BigInteger.MultiplyByFloat(air, RuneEffectManager.Instance.GetRuneEff(2, a.skillname));
            } else if (a.skillname.Equals("laser")) {
                air = BigInteger.MultiplyByFloat(air, RuneEffectManager.Instance.GetRuneEff(2, a.skillname));
            } else if (a.skillname.Equals("스카이폴")) {
                air = BigInteger.MultiplyByFloat(air, RuneEffectManager.Instance.GetRuneEff(2, a.skillname));
            } else if (a.skillname.Equals("adogen")) {
                air = BigInteger.MultiplyByFloat(air, RuneEffectManager.Instance.GetRuneEff(2, a.skillname));
            } else if (a.skillname.Equals("daggerstorm")) {
                air = BigInteger.MultiplyByFloat(air, RuneEffectManager.Instance.GetRuneEff(2, a.skillname));
            } else if (a.skillname.Equals("hellhound")) {
                air = BigInteger.MultiplyByFloat(air, RuneEffectManager.Instance.GetRuneEff(2, a.skillname));
            }

            // The slot 0 rune bonus stacks only when some skill bonus already changed the damage;
            // non-air skills leave it as it was.
            if (air.CompareTo(damage) != 0 && RuneEffectManager.Instance.GetRuneName(0).Equals("대균열")) {
                air = BigInteger.MultiplyByFloat(air, RuneEffectManager.Instance.GetRuneEff(0, "대균열"));
            }

            damage = air;
        } else if (CheckSkillDic(DataSkill.GetAt(13).id)) {
            // Every skill gets the slot 3 factor, looked up under the poisoncloud2 key, when skill
            // 13 is in the dictionary.
            damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(3, "poisoncloud2"));
        }

        // This attack name always places a death mark, whatever skill 5's level and with no roll.
        if (a.skillname.Equals("복서공격")) {
            CreateDeathMark();
        }

        // The flash is started only while the object is active in the hierarchy, since Unity
        // cannot start a coroutine on an inactive object.
        if (this.gameObject.activeInHierarchy) {
            HitEffect();
        }

        // idam returns the amount actually taken from hp, which is what the number popup shows.
        BigInteger damageToHp = idam.OnDamaged(damage);
        // The death flag is true when hp is zero or negative after this hit.
        bool isDieThisTime = idam.hp.CompareTo(BigInteger.zero) == 0 || idam.hp.CompareTo(BigInteger.zero) == -1;
        genNumber.gen(damageToHp, a.isCri, isDieThisTime);

        // Adds a random spin of up to 30 in either direction on every hit.
        rigid.AddTorque(Random.Range(-30f, 30f));

        // A zero velocity gives a random upward pop. isForce uses the attack velocity as is.
        // Otherwise x is flipped by the character's facing; for example, localScale.x of -1 and
        // vel (2, 1) give a force of (200, 100).
        if (a.vel == Vector2.zero) {
            rigid.AddForce(new Vector2(Random.Range(-300f, 300f), Random.Range(300f, 600f)));
        } else if (a.isForce) {
            rigid.AddForce(a.vel * 100f);
        } else {
            rigid.AddForce(new Vector2(-MainManager.Instance.charactor.transform.localScale.x * a.vel.x * 100f, a.vel.y * 100f));
        }

        if (this.gameObject.activeInHierarchy) {
            // Sound priority is death mark, then critical, then normal, at audioHits indexes 2, 1
            // and 0.
            if (isDeathmark) {
                audioHits[2].Play();
            } else if (a.isCri) {
                audioHits[1].Play();
            } else {
                audioHits[0].Play();
            }
        }
    }

    protected override void Awake() {
        base.Awake();
        spriteRenderer = this.GetComponent<SpriteRenderer>();
    }

    Coroutine hitCoroutine;
    /// <summary>
    /// Stopping the previous flash first keeps rapid hits from running two coroutines that fight
    /// over _FlashAmount.
    /// </summary>
    private void HitEffect() {
        if (hitCoroutine != null) {
            StopCoroutine(hitCoroutine);
        }
        hitCoroutine = StartCoroutine(HitEffectCoroutine());
    }

    /// <summary>
    /// Ramps _FlashAmount up at 6 per second until it reaches 0.5, then back down. At 60 frames per
    /// second each step is about 0.1, so each half takes about five frames. The last step down can
    /// leave a negative value, which the final SetFloat resets to 0.
    /// </summary>
    IEnumerator HitEffectCoroutine() {
        float time = 0;
        while (time < 0.5f) {
            time += Time.deltaTime * 6;
            spriteRenderer.material.SetFloat("_FlashAmount", time);
            yield return null;
        }
        while (time > 0) {
            time -= Time.deltaTime * 6;
            spriteRenderer.material.SetFloat("_FlashAmount", time);
            yield return null;
        }
        spriteRenderer.material.SetFloat("_FlashAmount", 0);
    }
}
