/*
 * Smaller clan block: it ignores hp assignments, adds every hit's damage to the manager's total,
 * and returns that damage unchanged.
 */
using UnityEngine;
using NCMB;
using Google.Play.Review;
using ScottGarland;

public class ClanBlock_mini : Block
{
    public override BigInteger hp
    {
        get => base.hp;
        set { }
    }
    public override BigInteger OnDamaged( BigInteger d )
    {
        if( ClanattackManager.Instance ) {
            ClanattackManager.Instance.TotalDamage = BigInteger.Add( ClanattackManager.Instance.TotalDamage, d );
        }

        return d;
    }
}
