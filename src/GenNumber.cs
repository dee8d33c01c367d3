/*
 * Spawns a pooled damage number at this object's position for a positive BigInteger unless damage
 * numbers are switched off; zero and negative values show nothing.
 */
using UnityEngine;

public class GenNumber : MonoBehaviour {
    public void gen(ScottGarland.BigInteger number, bool isCri = false, bool isDie = false) {
        if (!MainManager.Instance.IsDamageNumberOn) {
            return;
        }
        if (number.CompareTo(ScottGarland.BigInteger.zero) == 0 || number.CompareTo(ScottGarland.BigInteger.zero) == -1) {
            return;
        }

        DamageNumber number1 = ObjectPoolManager.Instance.numberPool.PopObject() as DamageNumber;
        number1.transform.position = transform.position;

        number1.SetText(number.ToString(), isCri, isDie);
    }
}
