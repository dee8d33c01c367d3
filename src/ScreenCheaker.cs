/*
 * Persistent single instance that, on entering one of the listed scenes, measures width over
 * height and sends portrait screens to the ban scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScreenCheaker : MonoBehaviour
{
    private static ScreenCheaker instance;
    public float ratio = 1.0f;

    public static ScreenCheaker Instance
    {
        get
        {
            return instance;
        }
    }
    void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }
    void Start()
    {
        SceneManager.activeSceneChanged += (Scene arg0, Scene arg1) =>
        {
            if (arg1.name.Contains("NewMenu") || arg1.name.Contains("MainChallenge") || arg1.name.Contains("Timeattack") || arg1.name.Contains("BreakDoorBox"))
            {
                ratio = (float)Screen.width / (float)Screen.height;

                // At 1080 by 1920 the ratio is 0.5625, below 1, so the scene is replaced; a square
                // screen passes.
                if (ratio < 1.0f)
                {
                    SceneManager.LoadScene("ScreenBan");
                }
            }
        };
    }
}
