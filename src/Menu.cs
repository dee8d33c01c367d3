/*
 * Scene navigation for UI buttons. One handler plays a click and loads the named scene; the other
 * queues the Home page and then loads the NewMenu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
	public void GoScene (string scene) 
	{
		GameManager.Instance.audioClick.Play ();
		SceneManager.LoadScene (scene);
	}

	public void BackInMain() {
		PageManager.RegistNextSelect("Home");
		SceneManager.LoadScene("NewMenu");
	}
}
