/*
 * Swaps the SpriteRenderer's sprite to the serialized down image on touch down and back to up on
 * release.
 */
using UnityEngine;

public class BtnBase : MonoBehaviour {

    [SerializeField]
    Sprite up;
    [SerializeField]
    Sprite down;

    SpriteRenderer sr;
	
	protected virtual void Awake () {
        sr = GetComponent<SpriteRenderer>();
	}

    public virtual void OnTouchDown()
    {
        sr.sprite = down;
    }

    public virtual void OnTouchUp()
    {
        sr.sprite = up;
    }
}
