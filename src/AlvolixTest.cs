/*
 * Logs once, on the first Update, whether the two inspector floats are equal, then sets isChecked
 * so later frames skip the log.
 */
using UnityEngine;

public class AlvolixTest : MonoBehaviour
{
    [SerializeField] private float val1;
    [SerializeField] private float val2;
    [SerializeField] private bool isChecked;
    [SerializeField] private Camera mainCamera;

    [SerializeField, Space] private string result = string.Empty;

    /// <summary>
    /// OnValidate runs in the editor when inspector values change, so an empty camera slot gets
    /// filled from Camera.main.
    /// </summary>
    private void OnValidate()
    {
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }
    }

    void Update()
    {
        if (!isChecked)
        {
            isChecked = true;
            Debug.Log("val1==val2 ? " + val1.Equals(val2));
        }
    }
}
