/*
 * Takes a block from the first pool, respawns it at shootTf with boxMaxHp, and launches it
 * rightward at a random speed of 6–14 times genPower.
 */
using UnityEngine;
using ScottGarland;

public class BlockMechanic : MonoBehaviour
{
    public Transform shootTf;
    public BigInteger boxMaxHp = new BigInteger(100000L);
    public float genPower = 1f;

    public void GenBox()
    {
        Block boxObj = ObjectPoolManager.Instance.blockPoolList[0].PopObject() as Block;
        boxObj.Gen(shootTf.position, boxMaxHp);
        boxObj.GetComponent<Rigidbody2D>().velocity = shootTf.right * Random.Range(6f, 14f) * genPower;
    }
}
