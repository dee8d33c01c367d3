/*
 * Pet behaviour that, once Play starts it, plays the "Dampsirol" animation every UsedPet().Value
 * seconds, and whose Dash moves the pet beside the nearby block with the most hp.
 */
using UnityEngine;
using System.Collections;

public class Pet_Bocksu : PetAction {
    IEnumerator SkillCoroutine() {
        while (true) {
            // The interval is read again from the equipped pet's grade value on every cycle.
            yield return new WaitForSeconds(DataObtainPet.UsedPet().Value);
            anim.Play("Dampsirol");
        }
    }

    public override void Play() {
        base.Play();
        // StartCoroutine cannot run on an inactive object, so it is called only while active in
        // the hierarchy.
        if (gameObject.activeInHierarchy) {
            StartCoroutine(SkillCoroutine());
        }
    }

    void SetDir(float x) {
        transform.localScale = new Vector3(x, 1, 1);
    }

    void SetDir(bool isLeft) {
        float t = -1;
        if (isLeft) {
            t = 1;
        }
        SetDir(t);
    }

    void Dash() {
        ScottGarland.BigInteger hp = ScottGarland.BigInteger.zero;
        GameObject[] b = GameObject.FindGameObjectsWithTag("box");
        GameObject[] b2 = GameObject.FindGameObjectsWithTag("door");
        Block blockDash = null;
        for (int i = 0; i < b.Length; i++) {
            Block t = b[i].GetComponent<Block>();
            if (t != null) {
                // Only blocks no more than 2 units above the pet qualify, and every block below it
                // does too.
                if (t.transform.position.y - transform.position.y <= 2.0f) {
                    if (!t.GetComponent<Damaged>().isDeathmark) {
                        // hp starts at zero, so only blocks with positive hp are chosen and a tie
                        // keeps the first found; doors compete with boxes in the second loop.
                        if (hp.CompareTo(t.hp)==-1) {
                            blockDash = t;
                            hp = blockDash.hp;
                        }
                    }
                }
            }
        }

        for (int i = 0; i < b2.Length; i++) {
            Block t = b2[i].GetComponent<Block>();
            if (t.transform.position.y - transform.position.y <= 2.0f) {
                if (!t.GetComponent<Damaged>().isDeathmark) {
                    if (hp.CompareTo(t.hp) == -1) {
                        blockDash = t;
                        hp = blockDash.hp;
                    }
                }
            }
        }

        if (blockDash!=null) {
            float x = -1.5f;
            // Stands 1.5 units on the pet's side of the block and flips to face it: a block at x 3
            // and the pet at x 0 give pet x 1.5 and scale x -1.
            bool left = (blockDash.transform.position.x < transform.position.x) ? true : false;
            if (left) {
                x = 1.5f;
            }
            SetDir(left);
            transform.position = new Vector3(blockDash.transform.position.x + x, transform.position.y, transform.position.z);
        }
    }
}
