/*
 * Base behaviour for an in-game pet. Awake caches its components and keeps the Animator off; Ready
 * places the pet three units right of the main character; Play turns the animation on and lines
 * the pet up with the character's height.
 */
using UnityEngine;

public class PetAction : MonoBehaviour
{
    protected Animator anim;
    protected SpriteRenderer sr;
    protected Rigidbody2D rb2d;
    /// <summary>
    /// Hides Component.transform with a field filled in Awake.
    /// </summary>
    public new Transform transform;

    protected virtual void Awake()
    {
        anim = GetComponent<Animator>();
        sr = GetComponent<SpriteRenderer>();
        rb2d = GetComponent<Rigidbody2D>();
        transform = GetComponent<Transform>();
        anim.enabled = false;
    }

    public virtual void Ready()
    {
        transform.position = MainManager.Instance.charactor.transform.position + Vector3.right * 3;
    }

    public virtual void Play()
    {
        if (MainManager.Instance != null)
        {
            anim.enabled = true;
            transform.position = new Vector3(transform.position.x, MainManager.Instance.charactor.transform.position.y, 0);
        }
    }
}
