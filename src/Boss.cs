/*
 * Runs one boss's health, its response to damage, its idle movement and its death. Damage enters
 * through OnDamaged, which fires the optional dash and block-spawning components and then lowers
 * both the challenge score and hp. The hp setter clamps hp to the maximum and starts death at zero
 * or below. Gen must run before the boss fights: it sets max hp, registers the boss with the
 * challenge manager and pre-spawns the split children that death later releases.
 */
using System.Collections;
using UnityEngine;

public class Boss : MonoBehaviour, IDamaged {
    #region variables
    BossDivide bossDivide;
    BossMakeBlockOnDamaged bossMakeBlockOnDamaged;
    public Rigidbody2D rigid;
    BossDash bossDash;
    [SerializeField] GameObject dieEffect;
    #endregion

    public Boss() {
    }

    protected ScottGarland.BigInteger mHp = new ScottGarland.BigInteger(50);
    protected ScottGarland.BigInteger mMaxHp = new ScottGarland.BigInteger(50);

    public ScottGarland.BigInteger maxhp {
        get {
            return mMaxHp;
        }

        // Setting the maximum also refills current hp, so Gen always starts a boss at full health.
        set {
            mMaxHp = value;
            this.mHp = value;
        }
    }

    public virtual ScottGarland.BigInteger hp {
        get {
            return this.mHp;
        }

        set {
            this.mHp = value;
            // A value above the maximum is assigned again through this setter as the maximum; with
            // max 50, setting 60 stores 50.
            if(maxhp.CompareTo(value) == -1) {
                this.hp = this.maxhp;
            }
            if(mHp.CompareTo(ScottGarland.BigInteger.zero) == 0 || mHp.CompareTo(ScottGarland.BigInteger.zero) == -1) {
                DieByInGame();
            }
        }
    }

    #region MonoBehaviour_Functions
    protected void Awake() {
        bossDivide = GetComponent<BossDivide>();
        bossMakeBlockOnDamaged = GetComponent<BossMakeBlockOnDamaged>();
        bossDash = GetComponent<BossDash>();
        rigid = GetComponent<Rigidbody2D>();
        StartCoroutine(IeMove());
    }
    #endregion

    /// <summary>
    /// Sum of this boss's max hp, floored at zero, and the total hp of its split children.
    /// </summary>
    public ScottGarland.BigInteger MaxScore {
        get {
            ScottGarland.BigInteger n = mMaxHp;
            if(this.mMaxHp.CompareTo(ScottGarland.BigInteger.zero) == -1) {
                n = ScottGarland.BigInteger.zero;
            }

            if(bossDivide != null) {
                n = ScottGarland.BigInteger.Add(n, bossDivide.DividedBossAllHp);
            }

            return n;
        }
    }

    public virtual ScottGarland.BigInteger OnDamaged(ScottGarland.BigInteger d) {

        // Only positive damage advances the dash and block counters, so healing sent as negative
        // damage skips them.
        if(d.CompareTo(ScottGarland.BigInteger.zero) == 1) {
            if(bossMakeBlockOnDamaged != null) {
                bossMakeBlockOnDamaged.Do();
            }
            if(bossDash != null) {
                bossDash.Do();
            }
        }
        // The score drops by the same amount as hp, so negative damage raises both.
        MainChallengeManager.Instance.score = ScottGarland.BigInteger.Subtract(MainChallengeManager.Instance.score, d);
        this.hp = ScottGarland.BigInteger.Subtract(this.hp, d);
        return d;
    }

    public virtual void Gen(Vector3 v, ScottGarland.BigInteger max) {
        this.maxhp = max;
        this.transform.position = v;
        MainChallengeManager.Instance.bossList.Add(this);
        this.rigid.AddTorque(500);
        // The children are created inactive here so that Divide can release them later.
        if(bossDivide) {
            bossDivide.DivideReady();
        }
    }

    /// <summary>
    /// Every 2 to 6 seconds, pushes the boss with a random force that never points downward and
    /// adds a random spin.
    /// </summary>
    IEnumerator IeMove() {
        while(true) {
            yield return new WaitForSeconds(Random.Range(2f, 6f));
            this.rigid.AddForce(new Vector2(Random.Range(-1000f, 1000f), Random.Range(0f, 1000f)));
            this.rigid.AddTorque(Random.Range(100f, -100f));
        }
    }

    public virtual void DieByInGame() {
        // Divide runs before Push because Divide returns early once this object is inactive.
        if(bossDivide != null) {
            bossDivide.Divide();
        }
        Instantiate(dieEffect, this.transform.position, Quaternion.identity);
        Push();
    }

    public void Push() {
        if(this.gameObject.activeInHierarchy == false) {
            return;
        }
        this.gameObject.SetActive(false);
    }
}
