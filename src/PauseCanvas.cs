/*
 * Shows or hides the pause canvas, freezing game time while it is open and resuming it on close.
 */
using UnityEngine;

public class PauseCanvas : MonoBehaviour {
    Canvas canvas = null;

    private void Awake() {
        canvas = GetComponent<Canvas>();
    }

    public bool IsOpen { get { return canvas.enabled; } }

    public void Open() {
        Time.timeScale = 0;
        canvas.enabled = true;
    }

    public void Close() {
        Time.timeScale = 1;
        canvas.enabled = false;
    }
}
