/*
 * Offers one public method that deactivates this component's GameObject.
 */
using UnityEngine;
public class DaggerStorm : MonoBehaviour {

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
