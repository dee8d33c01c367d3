using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MemberIdText : MonoBehaviour
{
    public Text idText;

    static public MemberIdText instance;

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

    IEnumerator Start()
    {
        yield return new WaitUntil(() => GameManager.Instance != null);
        // A MemberNo of -1 is treated as not yet set. The text shows MemberNoInRalvarenApi, not
        // MemberNo itself.
        yield return new WaitUntil(() => GameManager.Instance.MemberNo != -1);

        idText.text = GameManager.Instance.MemberNoInRalvarenApi;
    }
}
