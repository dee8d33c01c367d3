/*
 * Every makeDelay seconds, spawns makeCount blocks from the first pool at the boss's position with
 * a random upward force, without checking the game state.
 */
using UnityEngine;
using System.Collections;

public class BossMakeManyBlock : MonoBehaviour {
    [SerializeField] int makeCount = 8;
    [SerializeField] int makeDelay = 8;
    void Start() {
        StartCoroutine(IeGen());
    }
    IEnumerator IeGen() { 

        while(true) {
            yield return new WaitForSeconds(makeDelay);
            for(int i = 0; i < makeCount; i++) {
                Block b = (Block)ObjectPoolManager.Instance.blockPoolList[0].PopObject();
                b.Gen(this.transform.position);
                b.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-750f, 750f), Random.Range(200f, 600f)));

            }
        }
    }

}
