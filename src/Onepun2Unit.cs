/*
 * Resets the scale to one on enable, then grows it by 0.3 per second.
 */
using UnityEngine;

public class Onepun2Unit : MonoBehaviour {
    private void OnEnable()
    {
        transform.localScale = Vector3.one;
    }

    void Update () {
        transform.localScale += Vector3.one * Time.deltaTime * 0.3f;
	}
}
