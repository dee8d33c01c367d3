/*
 * Clan attack boss block: its hp cannot be reassigned, and every hit adds its damage to
 * ClanattackManager's TotalDamage. Every tenth hit makes it Dash, teleporting 8 units toward the
 * farther wall. Once enabled, two coroutines run side by side: one gives it random pushes, the
 * other slides it kinematically toward the farther wall. The damage counter and the forceMoving
 * and punging flags tie these paths together. Pung toggles between freezing the block and tearing
 * down the mini blocks that MakeMiniBlock spawned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NCMB;
using Google.Play.Review;
using ScottGarland;

public class ClanBlock : Block
{
    public override BigInteger hp
    {
        get => base.hp;
        // Assignments are discarded, so this property always reads whatever the base getter
        // returns.
        set { }
    }
    public override BigInteger OnDamaged( BigInteger d )
    {
        // With no manager instance, the hit is neither totalled nor counted, and no dash happens.
        if( ClanattackManager.Instance ) {
            ClanattackManager.Instance.TotalDamage = BigInteger.Add( ClanattackManager.Instance.TotalDamage, d );
            damagedCount++;

            // For example, the 10th, 20th and 30th counted hits each trigger Dash.
            if( damagedCount % 10 == 0 )
                Dash();
        }

        return d;
    }
    public int damagedCount = 0;
    Rigidbody2D rigid;
    Coroutine moveCoroutine;
    Coroutine forceMoveCoroutine;
    public float moveVel = 5;
    Vector3 dirV = Vector3.right;
    public bool forceMoving = false;
    public bool punging = false;
    public bool dashing = false;

    protected override void Awake()
    {
        base.Awake();

        rigid = GetComponent<Rigidbody2D>();
    }
    private void OnEnable()
    {
        // Stops any running copies first, so re-enabling never leaves two loops driving the body
        // at once.
        if(moveCoroutine != null )
            StopCoroutine(moveCoroutine);
        if(forceMoveCoroutine != null)
            StopCoroutine(forceMoveCoroutine);

        moveCoroutine = StartCoroutine(IeMove());
        forceMoveCoroutine = StartCoroutine(IeForceMove());
    }
    IEnumerator IeMove()
    {
        while( true )
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(2.0f, 6.0f));

            rigid.AddForce(new Vector2(UnityEngine.Random.Range(-1500.0f, 1500.0f), UnityEngine.Random.Range(0.0f, 1000.0f)));
            rigid.AddTorque(UnityEngine.Random.Range(100.0f, -100.0f));
        }
    }
    IEnumerator IeForceMove()
    {
        while(true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(2.0f, 6.0f));

            // This is skipped while a Pung is active, but the wait still repeats.
            if (punging == false)
            {
                forceMoving = true;
                anim.SetBool("Skill_b", true);
                anim.SetTrigger("Skill_t");

                var dl = Mathf.Abs(transform.position.x - ClanattackManager.Instance.WallLeft.transform.position.x);
                var dr = Mathf.Abs(transform.position.x - ClanattackManager.Instance.WallRight.transform.position.x);

                var df = 0.0f;
                // The block heads toward the farther wall. With x=0, left wall at -10 and right
                // wall at 4: dl=10, dr=4, so it moves left and df=8, stopping 2 units short of
                // that wall.
                if (dl > dr)
                {
                    dirV = Vector3.left;
                    df = dl - 2.0f;
                }
                else
                {
                    dirV = Vector3.right;
                    df = dr - 2.0f;
                }

                rigid.velocity = Vector3.zero;
                // Kinematic mode stops forces and collisions from pushing the body during the
                // slide. The loop below moves it by Translate instead.
                rigid.bodyType = RigidbodyType2D.Kinematic;
                transform.tag = "door";

                var dx = 0.0f;

                // Distance is counted from moveVel times frame time, not from the actual position.
                // If df is 0 or less, the block never moves.
                while ( dx < df )
                {
                    var dt = Time.deltaTime;
                    transform.Translate(dirV * dt * moveVel, Space.World);
                    dx += dt * moveVel;
                    yield return null;
                }

                rigid.bodyType = RigidbodyType2D.Dynamic;
                transform.tag = "box";

                anim.SetBool("Skill_b", false);
                forceMoving = false;
            }
        }
    }

    public void Dash()
    {
        // A dash is ignored during the slide, so the two movements never overlap.
        if (forceMoving == true)
            return;

        dashing = true;
        anim.Play("dash");

        Vector3 dirv;

        var dl = Mathf.Abs(transform.position.x - ClanattackManager.Instance.WallLeft.transform.position.x);
        var dr = Mathf.Abs(transform.position.x - ClanattackManager.Instance.WallRight.transform.position.x);

        if (dl > dr)
        {
            dirv = Vector3.left;
        }
        else
        {
            dirv = Vector3.right;
        }

        // Resets any rotation before the jump, and the jump itself is not limited by the walls.
        transform.right = Vector2.right;
        transform.position += dirv * 8.0f;
        rigid.velocity = Vector2.zero;

        // dashing stays true for half a second, then DashEnd clears it.
        Invoke("DashEnd", 0.5f);
    }

    void DashEnd()
    {
        dashing = false;
    }

    public void Pung()
    {
        if (forceMoving == true)
            return;

        // The first call freezes the block and plays the pung animation. The next call dismantles
        // every mini block in miniList and clears punging.
        if (punging == false)
        {
            punging = true;
            rigid.velocity = Vector2.zero;
            rigid.angularVelocity = 0;
            anim.Play("ClanBossPung", 0, 0);
        }
        else
        {
            for (int i = 0; i < miniList.Count; i++)
            {
                // Each mini loses its collider and physics simulation so it cannot be hit or move
                // while its destroy animation plays.
                miniList[i].GetComponent<Collider2D>().enabled = false;
                miniList[i].rigid.velocity = Vector2.zero;
                miniList[i].rigid.simulated = false;
                miniList[i].anim.Play("ClanBossDestroy", 0, 0);
            }
            miniList.Clear();
            punging = false;
        }
    }
    public int makeNumber = 10;

    public List<ClanBlock> miniList = new List<ClanBlock>();
    public ClanBlock miniObj;
    public void MakeMiniBlock()
    {
        // Clearing only empties the list; any earlier minis that are still in the scene are no
        // longer tracked.
        miniList.Clear();
        for (int i = 0; i < makeNumber; i++)
        {
            var mb = Instantiate(miniObj);
            miniList.Add(mb);
            mb.transform.position = transform.position;
            // Each copy starts at this block's position with a random push of up to 200 and a
            // random spin.
            mb.rigid.AddForce(UnityEngine.Random.insideUnitCircle * 200.0f);
            mb.rigid.AddTorque(UnityEngine.Random.Range(-100.0f, 100.0f));
        }
    }
    public void Hide()
    {
    }
    public void DestroyObj()
    {
        Destroy(gameObject);
    }
}
