/*
 * Holds the ready screen's title and description texts and switches its canvas and animator on and
 * off together.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReadyCanvas : MonoBehaviour {
    public Text uiTitle = null;
    public Text uiDesc = null;
    Animator anim = null;
    Canvas canvas = null;

    private void Awake() {
        anim = GetComponent<Animator>();
        canvas = GetComponent<Canvas>();
    }

    public void Set(string title, string desc) {
        uiTitle.text = title;
        uiDesc.text = desc;
    }

    /// <summary>
    /// The animator runs only while the canvas is shown, because Close disables both.
    /// </summary>
    public void Open() {
        canvas.enabled = true;
        anim.enabled = true;
    }

    public void Close() {
        canvas.enabled = false;
        anim.enabled = false;
    }
}
