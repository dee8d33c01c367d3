/*
 * Offers a public method that replaces the current scene with "Loading".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoLoadingSceneBtn : MonoBehaviour {

    public void GoLoadingScene() {
        SceneManager.LoadScene("Loading");
    }
}
