/*
 * Loads the server list for the current language, adds a panel button per server, then asks each
 * server whether this device has a character and picks the server to start on. Start is a
 * coroutine that first waits for LocalizeManager to finish its language setup. Other code can poll
 * loadingComplete, which turns true only once currentServerIndex and currentServerId are final. A
 * list that throws while parsing, or yields no server, shows the network error panel and stops
 * without setting loadingComplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class ServerManager : MonoBehaviour
{
    private static ServerManager instance;
    public const string URL_DATA_BASE = "http://cdn.example/";
    public string _URL_BASE;

    public string currentServerId = "Troll";
    public int currentServerIndex;

    public bool loadingComplete;

    public List<ServerData> serverList;

    public SpriteRenderer maskSr, gloveLSr, gloveRSr;
    public Text nicknameText, levelText;
    public List<SimpleUserData> simpleUserDataList;

    public ServerChangeBtn serverChangeBtn;
    public ServerPanel serverPanel;
    public Transform serverPanelTf;

    public GameObject networkErrorPanelObj;
    public static ServerManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Keeps the first manager and destroys later copies; there is no DontDestroyOnLoad here, so it
    /// lives with its scene.
    /// </summary>
    void Awake()
    {
        if(instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    IEnumerator Start()
    {
        yield return new WaitUntil(() => { return LocalizeManager.instance.languageSettingComplete; });
        WWW www = new WWW(URL_DATA_BASE + "/base/Url_" + LocalizeManager.instance.currentLanguage.ToString() + ".data");
        yield return www;
        try
        {
            // Each line is one server, tab-separated; lines with fewer than two fields, such as a
            // trailing empty one, are skipped.
            string[] lines = www.text.Split('\n');

            serverList = new List<ServerData>();
            for (int i = 0; i < lines.Length; ++i)
            {
                string[] word = lines[i].Split('\t');
                if (word.Length < 2)
                    continue;
                var t = new ServerData(word);
                serverList.Add(t);

                ServerChangeBtn button = Instantiate<ServerChangeBtn>(serverChangeBtn, serverPanelTf);
                button.data = t;
                button.text.text = string.Format("{0} ({1}) <size=30>{2}</size>", button.data.serverName, button.data.serverRegion, button.data.serverState);
                button.panel = serverPanel;
                // The button index matches the server's position in serverList.
                button.index = serverList.Count - 1;
                serverPanel.btnList.Add(button);
            }
        }
        catch (System.Exception)
        {
            networkErrorPanelObj.SetActive(true);
            yield break;
        }

        // 서버 다 가져왔음, 이제 캐릭터 하나 선택 //
        SimpleUserData userData = null;

        simpleUserDataList = new List<SimpleUserData>();
        for (int i = 0; i < serverList.Count; ++i)
        {
            // Each query goes to that server's own base URL, and currentServerId follows the
            // server being asked.
            _URL_BASE = "http://" + serverList[i].loadbalancerUrl + "/ver18/";
            currentServerId = serverList[i].serverId;
            GarvaDex.NETForm getIdform = new GarvaDex.NETForm();
            WWW getIdwww = new WWW(_URL_BASE + "server/is.my.id.php", getIdform);
            yield return getIdwww;
            // A server that does not answer with JSON counts as one without a character.
            SimpleUserData tUserData;
            try
            {
                tUserData = JsonUtility.FromJson<SimpleUserData>(getIdwww.text) ?? new SimpleUserData();
            }
            catch (System.Exception)
            {
                tUserData = new SimpleUserData();
            }
            simpleUserDataList.Add(tUserData);
            tUserData.serverIndex = i;
            // Only a result code of "200" counts as a character; among those, the latest
            // last_play_at wins by string comparison, so the timestamps must sort as text.
            if (tUserData.resultCode == "200")
            {
                if (userData == null)
                {
                    userData = tUserData;
                }
                else if (tUserData.last_play_at.CompareTo(userData.last_play_at) > 0)
                {
                    userData = tUserData;
                }
            }
        }

        // Receives null when no server reported a character.
        serverPanel.SetCharacter(userData);

        if (userData != null)
        {
            currentServerIndex = userData.serverIndex;
        }
        else
        {
            // With no character found, Japanese, Korean and Chinese default to server 1, and every
            // other language to server 2.
            switch (LocalizeManager.instance.currentLanguage)
            {
                case SystemLanguage.Japanese:
                case SystemLanguage.Korean:
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional:
                    currentServerIndex = 1;
                    break;
                default:
                    currentServerIndex = 2;
                    break;
            }
        }
        if (serverList.Count <= 0)
        {
            networkErrorPanelObj.SetActive(true);
            yield break;
        }
        // A list shorter than the default server's place falls back to its last server.
        currentServerIndex = Mathf.Min(currentServerIndex, serverList.Count - 1);
        currentServerId = serverList[currentServerIndex].serverId;
    
        loadingComplete = true;
    }
}

public class ServerData
{
    public string serverId;
    public string loadbalancerUrl;
    public string serverName;
    public string serverRegion;
    public string serverState;
    /// <summary>
    /// Takes the first five tab-separated fields in order; a line needs all five.
    /// </summary>
    public ServerData(string[] words)
    {
        serverId = words[0];
        loadbalancerUrl = words[1];
        serverName = words[2];
        serverRegion = words[3];
        serverState = words[4];
    }
}
/// <summary>
/// Fields mirror the JSON keys of the id query; serverIndex is filled in locally after parsing.
/// </summary>
[System.Serializable]
public class SimpleUserData
{
    public string resultCode;
    public string nickname;
    public string level;
    public string maskIndex;
    public string glovesIndex;
    public string capeIndex;
    public string last_play_at;
    public string obtain_mask_data;
    public string obtain_glove_data;
    public string obtain_cape_data;
    public string clientVersion;
    public int serverIndex;
}
