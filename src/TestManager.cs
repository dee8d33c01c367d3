using UnityEngine;

/// <summary>
/// Holds no behaviour.
/// </summary>
public class TestManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }
}
