/*
 * Pops four pooled fragments at this object's position, a short wait apart, and does nothing while
 * MainManager's damage numbers are off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GenFragment : MonoBehaviour
{
	public void gen()
	{
		if (MainManager.Instance.IsDamageNumberOn == false)
			return;
		StartCoroutine(iGen());
	}
	IEnumerator iGen()
	{
		for (int i = 0; i < 4; i++)
		{
			var fr =ObjectPoolManager.Instance.
			fragmentPool.PopObject() as Fragment;
			fr.transform.position = transform.position;
			yield return new WaitForSeconds(0.002f);
		}
	}
}
