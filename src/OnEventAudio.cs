/*
 * Play picks a GameManager sound by index: 0 plays the danger sound, 1 the ready sound, and any
 * other value plays nothing.
 */
using UnityEngine;

public class OnEventAudio : MonoBehaviour {
    void Play(int index) {
        switch (index) {
            case 0:
                GameManager.Instance.audioDanger.Play();
                break;
            case 1:
                GameManager.Instance.audioReady.Play();
                break;
        }
    }
}
