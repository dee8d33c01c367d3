/*
 * Places this object at world position (0, 2.5, 0) on Start.
 */
using UnityEngine;

public class BossFly : MonoBehaviour {
    void Start()
    {
        transform.position = new Vector3(0, 2.5f, 0);
    }


}
