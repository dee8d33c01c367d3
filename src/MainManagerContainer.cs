/*
 * Keeps a single persistent holder of a MainManager reference: the first instance survives scene
 * loads, and any later copy destroys its own GameObject.
 */
using UnityEngine;

public class MainManagerContainer : MonoBehaviour
{
    public MainManager mainManager;

    private static MainManagerContainer instance;
    public static MainManagerContainer Instance { get { return instance; } }

    public void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {

    }
}
