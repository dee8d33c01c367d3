/*
 * Spawns makeCount blocks from pool blockType at this object's position on a steady cycle, giving
 * each block a random upward force.
 */
using UnityEngine;
using System.Collections;

public class BossMakeBlockOnTime : MonoBehaviour {
    public int makeCount;
    public int blockType;
    public float makeDelay = 2f;

    IEnumerator Start() {
        while(true) {
            // Each cycle waits for the play state first, so the delay starts counting only once
            // play has been reached.
            yield return new WaitUntil(() => IngameManagerBase.NowInstance.ingameState == IngameState.Play);
            yield return new WaitForSeconds(makeDelay);
            for(int i = 0; i < makeCount; i++) {
                Block b = (Block)ObjectPoolManager.Instance.blockPoolList[blockType].PopObject();
                b.Gen(this.transform.position);
                b.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-750f, 750f), Random.Range(200f, 600f)));

            }

        }
    }

}
