/*
 * Shows, every frame, how many languages LocalizeManager has loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalDebugText : MonoBehaviour {

	void Update () {
        GetComponent<Text>().text = LocalizeManager.instance.languageDic.Keys.Count.ToString();
	}
}
