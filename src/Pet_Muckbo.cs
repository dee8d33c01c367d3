/*
 * Pet that walks sideways at speed 7 and eats blocks whose health percentage is at or below its
 * grade value, turning around on layer 10 colliders.
 */
using UnityEngine;

public class Pet_Muckbo : PetAction {
    void SetDir(float x) {
        transform.localScale = new Vector3(x, 1, 1);
        // Multiplying the whole localScale also sets vertical velocity to -7; x = 1 moves left.
        rb2d.velocity = transform.localScale * -7;
    }

    void SetDir(bool isLeft) {
        float t = -1;
        if (isLeft) {
            t = 1;
        }
        SetDir(t);
    }

    public override void Play() {
        base.Play();
        anim.SetTrigger("start");
        SetDir(true);
    }

    bool isEating = false;
    void OnTriggerEnter2D(Collider2D col) {
        if (isEating) return;

        Block b = col.GetComponent<Block>();
        if (b != null && b.isMuckboCanEat) {
            // Integer percentage of health left: hp 30 of 200 gives 15, which is eaten when the
            // value is 15 or more.
            ScottGarland.BigInteger blockRatio = ScottGarland.BigInteger.Divide(ScottGarland.BigInteger.Multiply(b.hp, ScottGarland.BigInteger.hundred) , b.maxhp);
            ScottGarland.BigInteger muckboRatio = new ScottGarland.BigInteger(DataObtainPet.UsedPet().Value);

            if (blockRatio.CompareTo(muckboRatio) == 0 || blockRatio.CompareTo(muckboRatio) == -1) {
                Eat();
                b.DieByInGame();
            }
        }else if (col.gameObject.layer == 10) {
            SetDir(-transform.localScale.x);
        }
    }

    void Eat() {
        rb2d.velocity = Vector2.zero;
        isEating = true;
        anim.SetTrigger("eat");
    }

    void EatEnd() {
        rb2d.velocity = -transform.localScale * 7;
        isEating = false;
    }
}
