using UnityEngine;
using ScottGarland;

/// <summary>
/// Pooled box the hero breaks. Damaged on the same object routes hits to OnDamaged. Gen counts
/// the block into the match's boxCount, and its death takes it out again and returns it to the
/// pool.
/// </summary>
public class Block : PoolableObject, IDamaged
{
    protected Animator anim;
    protected Rigidbody2D rigid;

    // Same start as Boss, so a block that is never Gen'd (the raid's ClanBlock) is alive.
    protected BigInteger mHp = new BigInteger(50);
    protected BigInteger mMaxHp = new BigInteger(50);

    /// <summary>
    /// Whether Pet_Muckbo may eat this block once its hp share is low enough.
    /// </summary>
    public bool isMuckboCanEat = true;

    /// <summary>
    /// The match whose boxCount holds this block; null once it has been taken out.
    /// </summary>
    IngameManagerBase countedIn;

    public BigInteger maxhp
    {
        get { return mMaxHp; }
    }

    public virtual BigInteger hp
    {
        get { return mHp; }
        set
        {
            mHp = value;
            // Zero or below kills the block, as overkill can take hp below zero.
            if (mHp.CompareTo(BigInteger.zero) != 1)
            {
                DieByInGame();
            }
        }
    }

    protected virtual void Awake()
    {
        anim = GetComponent<Animator>();
        rigid = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Blocks take the current stage's box hp.
    /// </summary>
    public void Gen(Vector3 pos)
    {
        Gen(pos, DataMap.CurrentMap.CurrentStage.boxHp);
    }

    public void Gen(Vector3 pos, BigInteger maxHp)
    {
        mMaxHp = maxHp;
        mHp = maxHp;
        transform.position = pos;
        rigid.velocity = Vector2.zero;

        countedIn = IngameManagerBase.NowInstance;
        AddBoxCount(countedIn, 1);
    }

    public virtual BigInteger OnDamaged(BigInteger d)
    {
        hp = BigInteger.Subtract(hp, d);
        return d;
    }

    /// <summary>
    /// A block already back in the pool is not killed twice.
    /// </summary>
    public virtual void DieByInGame()
    {
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }

        IngameManagerBase counted = countedIn;
        countedIn = null;
        Push();
        AddBoxCount(counted, -1);
    }

    /// <summary>
    /// Only the modes that keep a box count are told; a manager already destroyed by a scene load
    /// reads as null and is skipped.
    /// </summary>
    static void AddBoxCount(IngameManagerBase manager, int n)
    {
        if (manager == null)
        {
            return;
        }

        TimeattackManager timeattack = manager as TimeattackManager;
        if (timeattack != null)
        {
            timeattack.boxCount += n;
        }

        MainChallengeManager challenge = manager as MainChallengeManager;
        if (challenge != null)
        {
            challenge.boxCount += n;
        }

        DefenseManage defense = manager as DefenseManage;
        if (defense != null)
        {
            defense.boxCount += n;
        }
    }
}
