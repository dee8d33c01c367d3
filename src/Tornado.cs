using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tornado skill: travels the way the hero faces for lifeTime seconds and hits every Damaged it
/// covers again each hitDelay seconds through the Attack on the same object.
/// </summary>
public class Tornado : MonoBehaviour
{
    public float speed = 4f;
    public float lifeTime = 3f;
    public float hitDelay = 0.3f;

    Attack attack;
    float dir;
    List<Damaged> targets = new List<Damaged>();

    void Awake()
    {
        attack = GetComponentInChildren<Attack>();
    }

    /// <summary>
    /// A negative hero x scale faces right, as in MainManager.MoveStart.
    /// </summary>
    IEnumerator Start()
    {
        dir = MainManager.Instance.charactor.transform.localScale.x > 0 ? -1f : 1f;
        Destroy(gameObject, lifeTime);

        while (true)
        {
            yield return new WaitForSeconds(hitDelay);
            for (int i = targets.Count - 1; i >= 0; i--)
            {
                // Blocks that died or went back to the pool are dropped.
                if (targets[i] == null || !targets[i].gameObject.activeInHierarchy)
                {
                    targets.RemoveAt(i);
                    continue;
                }
                targets[i].TriggerOn(attack);
            }
        }
    }

    void Update()
    {
        transform.position += Vector3.right * dir * speed * Time.deltaTime;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        Damaged d = col.GetComponent<Damaged>();
        if (d != null && !targets.Contains(d))
        {
            targets.Add(d);
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        Damaged d = col.GetComponent<Damaged>();
        if (d != null)
        {
            targets.Remove(d);
        }
    }
}
