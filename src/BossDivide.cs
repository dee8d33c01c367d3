/*
 * Splits a boss into smaller copies when it dies. DivideReady creates the children inactive when
 * the parent is generated. Divide then gives each child a share of the parent's max hp, places it
 * at the parent and launches it.
 */
using UnityEngine;

public class BossDivide : MonoBehaviour {
    [SerializeField] Boss dividePrefab;
    Boss[] divideBoss;
    Boss boss;
    [SerializeField]
    int divideCount = 1;
    /// <summary>
    /// Indexed by divideCount, not by child: one child gets the full max hp, two children get half
    /// each, and three get 0.4 each.
    /// </summary>
    float[] divideHp = new float[] { 1f, 1f, 0.5f, 0.4f, 0.3f };

    void Awake() {
        boss = GetComponent<Boss>();
    }

    /// <summary>
    /// With max 50 and two children, each child gets 25, for a total of 50.
    /// </summary>
    public ScottGarland.BigInteger DividedBossAllHp {
        get {
            return ScottGarland.BigInteger.MultiplyByInt(ScottGarland.BigInteger.MultiplyByFloat(boss.maxhp, divideHp[divideCount]), divideCount);
        }
    }

    public void DivideReady() {
        if(this.gameObject.activeInHierarchy == false) {
            return;
        }

        divideBoss = new Boss[divideCount];
        for(int i = 0; i < divideCount; i++) {
            divideBoss[i] = Instantiate(dividePrefab);
            divideBoss[i].gameObject.SetActive(false);
        }
    }
    public void Divide() {
        if(this.gameObject.activeInHierarchy == false) {
            return;
        }
        for(int i = 0; i < divideCount; i++) {
            divideBoss[i].Gen(boss.transform.position, ScottGarland.BigInteger.MultiplyByFloat(boss.maxhp, divideHp[divideCount]));
            divideBoss[i].gameObject.SetActive(true);
            divideBoss[i].rigid.AddForce(new Vector2(Random.Range(-(400), (400)), Random.Range(150, 600)));
        }
    }
}
