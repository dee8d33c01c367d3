/*
 * Plays a heal animation every recoveryDelay seconds. Heal restores recoveryRate of max hp by
 * sending negative damage through Boss.OnDamaged, which raises the score as well.
 */
using UnityEngine;
using System.Collections;

public class BossRecovery : MonoBehaviour {
    Boss boss;
    Animator anim;
    [SerializeField]
    float recoveryRate = 0.1f;
    [SerializeField]
    float recoveryDelay = 8f;

    void Awake() {
        boss = GetComponent<Boss>();
        anim = GetComponent<Animator>();
    }

    void Start() {
        StartCoroutine(IeGen());
    }

    void Heal() {
        var offset = ScottGarland.BigInteger.MultiplyByFloat(boss.maxhp, recoveryRate);
        var planedHp = ScottGarland.BigInteger.Add(boss.hp, offset);
        // If the heal would reach or pass the maximum, plays init instead and heals nothing; with
        // max 100, hp 95 and rate 0.1, the planned hp is 105, so no heal happens.
        if(planedHp.CompareTo(boss.maxhp) == 0 || planedHp.CompareTo(boss.maxhp) == 1) {
            anim.Play("init", 0, 0);
        } else {
            this.boss.OnDamaged(offset.Negate());
        }
    }

    IEnumerator IeGen() {

        while(true) {
            yield return new WaitForSeconds(recoveryDelay);
            anim.Play("heal", 0, 0);
        }
    }

}
