/*
 * Quits the application when the Button on the same GameObject is clicked.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ExitBtn : MonoBehaviour {
    static UnityAction aac;
    private void Awake() {
        GetComponent<Button>().onClick.AddListener(() => Application.Quit());
    }
}
