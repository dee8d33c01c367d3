/*
 * Renders with the main camera and picks one of ten backgrounds by map index modulo 10.
 */
using UnityEngine;

public class BackgroundCanvas : MonoBehaviour {
    public UnityEngine.UI.Image image;

    private void Start()
    {
        GetComponent<Canvas>().worldCamera = Camera.main;
        image.sprite = Resources.Load<Sprite>("wb/sprite/background/" + DataMap.CurrentMap.index % 10);
    }
}
