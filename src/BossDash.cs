/*
 * On every dashPerDamaged-th positive hit reported by Boss, moves the boss to a random point in
 * the upper middle of the screen and restarts its dash animation.
 */
using UnityEngine;

public class BossDash : MonoBehaviour {
    [SerializeField] int dashPerDamaged = 5;
    int damagedCount;
    Animator anim;
    Vector2 a, b;
    void Awake() {
        a = Camera.main.ViewportToWorldPoint(new Vector2(0.15f, 0.5f));
        b = Camera.main.ViewportToWorldPoint(new Vector2(0.85f, 0.9f));
        anim = GetComponent<Animator>();
    }

    public void Do() {

        // With 5, the dash happens on hits 5, 10, 15 and so on.
        if(++damagedCount % dashPerDamaged == 0) {
            Vector2 p;
            p.x = Random.Range(a.x, b.x);
            p.y = Random.Range(a.y, b.y);
            this.transform.position = p;
            anim.Play("dash", 0, 0);
        }
    }

}
