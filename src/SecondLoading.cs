using UnityEngine;
using UnityEngine.SceneManagement;

public class SecondLoading : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Moves straight on to the menu as soon as this scene starts.
        SceneManager.LoadScene("NewMenu");
    }
}
