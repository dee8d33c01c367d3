/*
 * Plays the attached AudioSource each time this object is enabled.
 */
using UnityEngine;

public class AlertCanvas : MonoBehaviour {
    AudioSource alertAs;

    void Awake()
    {
        alertAs = GetComponent<AudioSource>();
    }

    private void OnEnable()
    {
        alertAs.Play();
    }
}
