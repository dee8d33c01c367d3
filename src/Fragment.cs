/*
 * Pooled debris: the first Awake loads the "Sprite/fragment" sprites into a static array shared by
 * all fragments, and each enable picks one at random, flings and spins the body, and calls Push
 * after 2.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fragment : PoolableObject
{
	static Sprite[] sprites;
	SpriteRenderer spriteRender;
	Rigidbody2D rigid;
	private void Awake()
	{
		if(sprites == null)
		{
			sprites = Resources.LoadAll<Sprite>("Sprite/fragment");	
		}
		spriteRender = GetComponent<SpriteRenderer>();
		rigid = GetComponent<Rigidbody2D>();
	}
	private void OnEnable()
	{
		spriteRender.sprite = sprites[Random.Range(0, sprites.Length)];
		rigid.AddForce(new Vector2(
			Random.Range(-500f, 500f), Random.Range(-400, 800f)
		));
		rigid.AddTorque(Random.Range(30,360));
		StartCoroutine(waitPush());
	}
	IEnumerator waitPush()
	{
		yield return new WaitForSeconds(2.5f);
		Push();
	}
}
