using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Client of the payment REST API: posts a JSON body to URL_BASE + api in a coroutine and raises
/// OnRalvarenResponse with the request id and the reply text, which is empty when the call failed.
/// Every handler attached at that moment gets every reply.
/// </summary>
public class MadRalvarenRest : MonoBehaviour
{
    public delegate void MadRalvarenRestDelegate(int id, string resJson);
    public event MadRalvarenRestDelegate OnRalvarenResponse;

    const string URL_BASE = "https://pay-api.example/v1/";

    private static MadRalvarenRest instance = null;
    public static MadRalvarenRest Instance { get { return instance; } }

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

    public void post(int id, string api, string jsonBody)
    {
        StartCoroutine(IePost(id, api, jsonBody));
    }

    IEnumerator IePost(int id, string api, string jsonBody)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        WWW www = new WWW(URL_BASE + api, Encoding.UTF8.GetBytes(jsonBody), headers);
        yield return www;

        if (OnRalvarenResponse != null)
        {
            OnRalvarenResponse(id, www.text);
        }
    }
}
