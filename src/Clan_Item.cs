/*
 * Falling pickup in the clan raid that the character collects by touch: a Time item adds seconds
 * to the raid timer and an Attack item raises the attack multiplier. An item lives at most 10
 * seconds and is consumed by its first trigger contact with any collider, but only a collider
 * named "char" receives the effect.
 */
using UnityEngine;

public class Clan_Item : MonoBehaviour
{
    public enum Item_Type
    {
        Time = 0,
        Attack
    }

    public Item_Type type;
    Animator anim;



    // Use this for initialization
    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void Start ()
    {
        Destroy(gameObject, 10);
	}
	
    bool isUsed = false;

    public float eff = 2;

	void OnTriggerEnter2D(Collider2D col)
    {
        if (ClanattackManager.Instance == null)
        {
            return;
        }

        if(isUsed)
        {
            return;
        }

        isUsed = true;

        // The item is already marked used, so contact with any other collider wastes it.
        if(col.name == "char")
        {
            switch (type)
            {
                case Item_Type.Time:
                    ClanattackManager.Instance.TimeUp((int)eff);
                    break;
                 case Item_Type.Attack:
                    ClanattackManager.Instance.AttackUp(eff);
                    break;
            }
        }

        // Removing the Rigidbody2D stops the item falling while the destroy animation plays.
        Destroy(GetComponent<Rigidbody2D>());

        anim.Play("DestoryAnim",0,0);
    }

    public void DestroyObj()
    {
        Destroy(gameObject);
    }
}
