/*
 * Waits one second of game time after starting, then opens the store page through
 * Application.OpenURL.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForceUpdate : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start ()
    {
        yield return new WaitForSeconds(1.0f);
        Application.OpenURL("market://details?id=com.synorio.crashwall");
	}
}
