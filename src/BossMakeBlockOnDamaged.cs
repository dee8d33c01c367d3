/*
 * Counts the hits reported by Boss, and on every makePerDamaged-th hit pops makeCount blocks from
 * the first pool at the boss's position and flings them upward.
 */
using UnityEngine;

public class BossMakeBlockOnDamaged : MonoBehaviour {
    int damagedCount;
    [SerializeField]
    int makePerDamaged = 5;    
    [SerializeField]
    int makeCount = 2;


    public void Do() {
        if(++damagedCount % makePerDamaged == 0) {
            for(int i = 0; i < makeCount; i++) {
                Block b = (Block)ObjectPoolManager.Instance.blockPoolList[0].PopObject();
                b.Gen(this.transform.position);
                b.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-750f, 750f), Random.Range(200f, 600f)));
            }
        }
    }

}
