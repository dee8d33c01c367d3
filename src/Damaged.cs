/*
 * Base behaviour for hittable objects: each Attack reaching it goes through TriggerOn into
 * GetDamage, which scales the damage by death-mark, rune and combo multipliers, hands it to the
 * sibling IDamaged component, shows the result through GenNumber, knocks the body with torque and
 * force and plays a hit sound. A per-object dictionary remembers which skills struck recently, and
 * IeCheckSkill, started on every enable, counts its entries down once a second so CheckSkillDic
 * can pick combo bonuses. The mark itself is the active state of the child Deathmark object, so
 * switching that object on applies a mark and switching it off consumes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ScottGarland;

//Damaged
//블럭이나 보스 중 공격을 받을 수 있는 객체들의 상위 클래스 역할.
public class Damaged : MonoBehaviour
{
    
    protected Deathmark deathmark;

    protected IDamaged idam;

    protected Animator anim;

    protected Rigidbody2D rigid;

    protected AudioSource[] audioHits;
    protected GenNumber genNumber;

    protected Coroutine checkCoroutine;
    /// <summary>
    /// Maps a skill name to a countdown: 2 after a hit (4 for the skill at DataSkill index 13),
    /// minus one each second; only values above zero count as recent.
    /// </summary>
    protected Dictionary<string, int> skillDic = new Dictionary<string, int>();
    /// <summary>
    /// Reads the child's activeInHierarchy, so it also reads false while this object itself is
    /// inactive.
    /// </summary>
    public bool isDeathmark
    {
        get
        {
            return deathmark.gameObject.activeInHierarchy;
        }
    }
    protected void OnEnable()
    {
        anim.Play("reset",0,0);

        rigid.AddTorque(Random.Range(-30,30));
        deathmark.gameObject.SetActive(false);

        // Restarting the countdown and clearing the counts keeps combo bonuses from carrying over
        // into a new enable; on the first enable there is nothing to stop and the dictionary is
        // still empty.
        if (checkCoroutine != null)
        {
            StopCoroutine(checkCoroutine);
            skillDic.Clear();
        }
        checkCoroutine = StartCoroutine(IeCheckSkill());
    }
    /// <summary>
    /// Shows the mark only when the rune in slot 0 is neither "대균열" nor "새로운계약" and the skill at
    /// DataSkill index 5 has level 0 or more; GetDamage calls it from its rune rolls and on a
    /// "복서공격" hit.
    /// </summary>
    public void CreateDeathMark()
    {
        if (RuneEffectManager.Instance.GetRuneName(0).Equals("대균열") ||
        RuneEffectManager.Instance.GetRuneName(0).Equals("새로운계약"))
        {
            return;
        }

        if (DataSkill.GetAt(5).CurrentLevel >= 0)
        {
            deathmark.gameObject.SetActive(true);
            
        }
        
    }
    /// <summary>
    /// audioHits follows child order, and GetDamage needs at least three sources: index 0 for a
    /// normal hit, 1 for a critical hit, 2 for a hit on a mark.
    /// </summary>
    protected virtual void Awake()
    {
        idam = GetComponent<IDamaged>();
        deathmark = GetComponentInChildren<Deathmark>();
        anim = GetComponent<Animator>();
        rigid = GetComponent<Rigidbody2D>();
        genNumber = GetComponentInChildren<GenNumber>();
        audioHits = GetComponentsInChildren<AudioSource>();

    }
    public virtual void OnTriggerEnter2D(Collider2D col)
    {
        TriggerOn(col);
    }
    public virtual void GetDamage(Attack a)
    {
            // Recording first makes the hitting skill already count as recent in the combo checks
            // below, so a "블랙홀" hit itself gets the "블랙홀" bonus.
            InsertSkillDic(a.skillname);

            BigInteger damage = a.damage;
            bool isDeathmarkDamaged=false;

            // The mark is tested before any new mark is made further down, so a mark created by
            // this hit only boosts later hits.
            if (deathmark.gameObject.activeInHierarchy)
            {

                isDeathmarkDamaged=true;

                // For example, 1000 damage with a death-mark CurrentDamage of 2.5 becomes 2500.
                damage = BigInteger.MultiplyByFloat(damage, DataSkill.GetById("deathmark").CurrentDamage);

                // The skills at DataSkill indices 8 and 14 also take their rune slot 0 multiplier,
                // but only while a mark is on.
                if (a.skillname.Equals(DataSkill.GetAt(8).id))
                {
                    damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(0, a.skillname));
                }

                if (a.skillname.Equals(DataSkill.GetAt(14).id))
                {
                    damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(0, DataSkill.GetAt(14).id));
                }
            
                // A rune roll succeeds when the effect minus one beats a uniform draw from 0 to 1:
                // an effect of 1.3 keeps the mark about 30% of the time, and 1.0 or less never
                // does; the empty branch is the kept-mark case.
                if ((RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(8).id) ||
                RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(16).id) ||
                RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(6).id) ||
                RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(13).id) ||
                RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(12).id))
                && RuneEffectManager.Instance.GetRuneEff(3, a.skillname) - 1f > Random.Range(0f, 1f))
                {

                }
                else
                {
                    // Otherwise the mark is consumed, except by the skill at DataSkill index 9
                    // once its ReinforceLevel is above zero.
                    if(!(a.skillname.Equals(DataSkill.GetAt(9).id)&&DataSkill.GetAt(9).ReinforceLevel>0))
                    deathmark.gameObject.SetActive(false);

                }
            }

            // Each branch rolls for a new mark; the else-if chain stops at the first successful
            // roll, and CreateDeathMark still applies its own checks.
            if (DataSkill.GetAt(5).CurrentLevel > 0)
            {
                if (RuneEffectManager.Instance.GetRuneName(1).Equals(DataSkill.GetAt(8).id) && RuneEffectManager.Instance.GetRuneEff(1, a.skillname) - 1f > Random.Range(0f, 1f))
                {
                    CreateDeathMark();
                }

                else if (RuneEffectManager.Instance.GetRuneName(2).Equals(DataSkill.GetAt(13).id) && RuneEffectManager.Instance.GetRuneEff(2, a.skillname) - 1f > Random.Range(0f, 1f))
                {
                    CreateDeathMark();
                }
                else if (RuneEffectManager.Instance.GetRuneName(1).Equals(DataSkill.GetAt(15).id) && RuneEffectManager.Instance.GetRuneEff(1, a.skillname) - 1f > Random.Range(0f, 1f))
                {
                    CreateDeathMark();
                }
                else if (RuneEffectManager.Instance.GetRuneName(1).Equals(DataSkill.GetAt(12).id) && RuneEffectManager.Instance.GetRuneEff(1, a.skillname) - 1f > Random.Range(0f, 1f))
                {
                    CreateDeathMark();
                }
            }
            //이 소환스킬 체크

            if (CheckSkillDic("블랙홀"))
            {
                if (a.skillname.Equals("summon"))
                {
                    damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(2, a.skillname));
                }
                else if (a.skillname.Equals("daggerstorm"))
                {
                    damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(2, a.skillname));
                }
                else if (a.skillname.Equals("adogen"))
                {
                    damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(2, a.skillname));
                }
                else if (a.skillname.Equals("laser"))
                {
                    damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(2, a.skillname));
                }
                else if (a.skillname.Equals("hellhound"))
                {
                    damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(2, a.skillname));
                }
                else if(a.skillname.Equals("토네이도"))
                {
                    damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(2,"토네이도2"));;
                }
                else if(a.skillname.Equals("스카이폴"))
                {
                    damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(2, a.skillname));
                }
                else if (a.skillname.Equals("poisoncloud"))
                {
                    damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(2,"poisoncloud2"));
                }
            }
            else if(CheckSkillDic("rift"))
            {

                // Starts at the damage so an unlisted skill leaves it unchanged; the extra rune
                // multiplier in slot 0 applies only when a listed skill changed it.
                BigInteger riftdamage = damage;
                
                if (a.skillname.Equals("토네이도"))
                {
                    // Appending the int 2 builds the lookup key, so "laser" reads the effect
                    // stored under "laser2".
                    riftdamage = BigInteger.MultiplyByFloat(riftdamage, RuneEffectManager.Instance.GetRuneEff(2, a.skillname+2));
                }
                else if(a.skillname.Equals("laser"))
                {
                    riftdamage = BigInteger.MultiplyByFloat(riftdamage, RuneEffectManager.Instance.GetRuneEff(2, a.skillname+2));
                }
                else if(a.skillname.Equals("스카이폴"))
                {
                    riftdamage = BigInteger.MultiplyByFloat(riftdamage, RuneEffectManager.Instance.GetRuneEff(2, a.skillname+2));
                }
                else if(a.skillname.Equals("adogen"))
                {
                    riftdamage = BigInteger.MultiplyByFloat(riftdamage, RuneEffectManager.Instance.GetRuneEff(2, a.skillname+2));
                }
                else if(a.skillname.Equals("daggerstorm"))
                {
                    riftdamage = BigInteger.MultiplyByFloat(riftdamage, RuneEffectManager.Instance.GetRuneEff(2, a.skillname+2));
                }
                else if(a.skillname.Equals("hellhound"))
                {
                    riftdamage = BigInteger.MultiplyByFloat(riftdamage, RuneEffectManager.Instance.GetRuneEff(2, a.skillname+2));
                }

                // Comparing with the untouched damage detects whether a listed skill applied; a
                // multiplier of exactly 1 also leaves them equal and skips the slot 0 bonus.
                if (riftdamage.CompareTo(damage) != 0 && RuneEffectManager.Instance.GetRuneName(0).Equals("대균열"))
                {
                    riftdamage = BigInteger.MultiplyByFloat(riftdamage, RuneEffectManager.Instance.GetRuneEff(0, "대균열"));
                }

                damage = riftdamage;
                
            }
            else if (CheckSkillDic(DataSkill.GetAt(13).id))
            {
                // Applies to a hit from any skill while the index-13 skill is within its
                // four-second window, using the slot 3 "poisoncloud2" effect.
                damage = BigInteger.MultiplyByFloat(damage, RuneEffectManager.Instance.GetRuneEff(3,"poisoncloud2"));
            }

            // Runs after the consume step above, so a "복서공격" hit can mark a target again right
            // after using up its mark.
            if (a.skillname.Equals("복서공격"))
            {
                CreateDeathMark();
            }
            if (gameObject.activeInHierarchy)
                anim.Play("block",0,0);
            // GenNumber shows the value OnDamaged returns, not the computed damage, and hp at zero
            // or below is passed as the dead flag.
            BigInteger hitValue = idam.OnDamaged(damage);
            bool isDead = (idam.hp.CompareTo(BigInteger.zero)==0 || idam.hp.CompareTo(BigInteger.zero)==-1);
            genNumber.gen(hitValue, a.isCri, isDead);

            rigid.AddTorque(Random.Range(-30f, 30f));
            
            // A zero velocity gives a random upward shove (x from -300 to 300, y from 300 to 600),
            // isForce applies vel times 100, and otherwise x is flipped by the character's facing,
            // e.g. localScale.x 1 and vel.x 2 give an x force of -200.
            if (a.vel == Vector2.zero)
            {
                rigid.AddForce(new Vector2(Random.Range(-300f, 300f), Random.Range(300f, 600f)));
            }
            else if(a.isForce)
            {
                rigid.AddForce(a.vel*100);
            }
            else
            { 
                rigid.AddForce(new Vector2(-MainManager.Instance.charactor.transform.localScale.x*a .vel.x * 100, a.vel.y * 100));
            }

            // Checked again after OnDamaged, so no sound plays if the object is no longer active
            // by then.
            if (gameObject.activeInHierarchy)
            {
                if (isDeathmarkDamaged)
                {
                    audioHits[2].Play();
                }
                else if (a.isCri)
                {
                    audioHits[1].Play();
                }
                else
                {
                    audioHits[0].Play();
                }
            }
        
    }
    public virtual void TriggerOn(Collider2D col)
    {
        // Colliders without an Attack component are ignored.
        if (col.GetComponent<Attack>() != null)
        {
            Attack a = col.GetComponent<Attack>();
            GetDamage(a);
        }
    }
    /// <summary>
    /// Overload for callers that hold an Attack directly; a null Attack is ignored.
    /// </summary>
    public virtual void TriggerOn(Attack col)
    {
        if(col!=null)
        {
            GetDamage(col);
        }
    }
    /// <summary>
    /// Unknown names and counts at zero or below both read as not recent.
    /// </summary>
    public bool CheckSkillDic(string skillName)
    {
        if (!skillDic.ContainsKey(skillName))
        {
            return false;
        }
        return skillDic[skillName]>0;
    }
    public void InsertSkillDic(string skillName)
    {
        if(!skillDic.ContainsKey(skillName))
        {
            skillDic.Add(skillName,0);
        }

        // A new hit resets the count instead of adding to it, so a skill stays recent about two
        // seconds after its last hit, four for the index-13 skill.
        if(skillName.Equals(DataSkill.GetAt(13).id))
        {
            skillDic[skillName] = 4;
        }
        else
        {
            skillDic[skillName] = 2;
        }
    }
    protected IEnumerator IeCheckSkill()
    {
        while(true)
        {
            yield return new WaitForSeconds(1);
            // Keys are copied first so the loop does not write to the dictionary it is
            // enumerating; counts keep falling below zero, and only their sign matters to
            // CheckSkillDic.
            List<string> keys = new List<string>(skillDic.Keys);
            foreach(string key in keys)
            {
                skillDic[key]--;
            }
        }
    }
}
