using System.Collections;
using System.Collections.Generic;
using ScottGarland;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Persistent singleton made in the start-up scene: the account (currencies, exp and level), the
/// alert panel, the sounds, the header and bottom bar of the menu, tutorials and the scene changes
/// into a match.
/// </summary>
public class GameManager : MonoBehaviour
{
    #region 싱글톤 관련
    private static GameManager instance;
    public static GameManager Instance { get { return instance; } }

    void Awake()
    {
        // A copy made by reloading the start-up scene destroys itself, so the account stays.
        if (instance)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        isCryptoInit = false;
        DontDestroyOnLoad(gameObject);
        SceneManager.activeSceneChanged += OnActiveSceneChanged;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            SceneManager.activeSceneChanged -= OnActiveSceneChanged;
        }
    }
    #endregion

    #region 유저 정보
    /// <summary>
    /// False while LoadServerData writes the account; InitUserCryptoStr then keeps the currencies
    /// and exp only as crypto strings, so a memory editor finds no plain value to change.
    /// </summary>
    public static bool isCryptoInit = false;

    public string nickname = string.Empty;
    public string Token = string.Empty;
    /// <summary> -1 until the account is loaded. </summary>
    public int MemberNo = -1;
    public int update_count;
    public int ban_code;
    public string lastHotTimeStr = string.Empty;
    public int snsSharedCount;
    public bool isLoading = true;

    /// <summary> -1 means no rank. </summary>
    public int ChallengeRank = -1;
    public int StoryRank = -1;
    public int TotalUserNum = 100;

    long coin;
    int cash;
    int trollToken;
    BigInteger exp = BigInteger.zero;
    string coinStr, cashStr, trollTokenStr, expStr;
    static readonly int cryptoKey = new System.Random().Next(1, char.MaxValue);

    /// <summary> The member number players see and type in; the payment API uses it as user id. </summary>
    public string MemberNoInRalvarenApi { get { return MemberNo.ToString(); } }

    /// <summary>
    /// Application.internetReachability reports no network at all.
    /// </summary>
    public bool isOffline { get { return Application.internetReachability == NetworkReachability.NotReachable; } }

    public long Coin
    {
        get { return isCryptoInit ? long.Parse(Crypt(coinStr)) : coin; }
        set
        {
            if (isCryptoInit) coinStr = Crypt(value.ToString());
            else coin = value;
            coinText.text = LocalizeManager.GetNumText(value);
        }
    }

    /// <summary> 다이아 </summary>
    public int Cash
    {
        get { return isCryptoInit ? int.Parse(Crypt(cashStr)) : cash; }
        set
        {
            if (isCryptoInit) cashStr = Crypt(value.ToString());
            else cash = value;
            cashText.text = value.ToString("N0");
        }
    }

    /// <summary> 가면 토큰 </summary>
    public int TrollToken
    {
        get { return isCryptoInit ? int.Parse(Crypt(trollTokenStr)) : trollToken; }
        set
        {
            if (isCryptoInit) trollTokenStr = Crypt(value.ToString());
            else trollToken = value;
            trollTokenText.text = value.ToString("N0");
        }
    }

    public BigInteger Exp
    {
        get { return isCryptoInit ? new BigInteger(Crypt(expStr)) : exp; }
        set
        {
            if (isCryptoInit) expStr = Crypt(value.ToString());
            else exp = value;
            levelText.text = "Lv." + LevelOf(value);
        }
    }

    /// <summary>
    /// Turns the loaded values into crypto strings; from then on the setters write only those.
    /// </summary>
    public void InitUserCryptoStr()
    {
        coinStr = Crypt(coin.ToString());
        cashStr = Crypt(cash.ToString());
        trollTokenStr = Crypt(trollToken.ToString());
        expStr = Crypt(exp.ToString());
        isCryptoInit = true;
    }

    /// <summary>
    /// XOR with a key drawn once per run; applying it twice gives the text back.
    /// </summary>
    static string Crypt(string text)
    {
        char[] chars = text.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            chars[i] = (char)(chars[i] ^ cryptoKey);
        }
        return new string(chars);
    }
    #endregion

    #region 레벨
    /// <summary> Exp needed to go from level i + 1 to level i + 2. </summary>
    BigInteger[] needExp;

    /// <summary>
    /// First line is the entry count, then the exp each level needs, one per line, as in the
    /// point tables.
    /// </summary>
    public void LoadExp(string text)
    {
        string[] str = text.Split('\n');
        int count = int.Parse(str[0]);
        needExp = new BigInteger[count];
        for (int i = 1; i <= count; i++)
        {
            needExp[i - 1] = new BigInteger(str[i].Trim());
        }
    }

    /// <summary>
    /// Levels start at 1; past the end of the table the level stays at the last one.
    /// </summary>
    int LevelOf(BigInteger totalExp)
    {
        int level = 1;
        if (needExp == null) return level;

        BigInteger remain = totalExp;
        for (int i = 0; i < needExp.Length; i++)
        {
            if (remain.CompareTo(needExp[i]) == -1) break;
            remain = BigInteger.Subtract(remain, needExp[i]);
            level++;
        }
        return level;
    }

    public int Level { get { return LevelOf(Exp); } }

    public int GetLevelUpNum(BigInteger totalExp)
    {
        return LevelOf(totalExp) - Level;
    }

    /// <summary>
    /// The exp as a fraction of what the level needs; at the top level the last need is used.
    /// </summary>
    public float GetExpRate(BigInteger exp, int level)
    {
        BigInteger need = needExp[Mathf.Clamp(level - 1, 0, needExp.Length - 1)];
        return (float)(double.Parse(exp.ToString()) / double.Parse(need.ToString()));
    }
    #endregion

    #region 팁
    List<string> tipList = new List<string>();

    /// <summary> One tip per line; empty lines are skipped. </summary>
    public void Load_Tip(string text)
    {
        tipList.Clear();
        foreach (string tip in text.Split('\n'))
        {
            if (tip.Trim().Length > 0) tipList.Add(tip.Trim());
        }
    }
    #endregion

    #region UI
    public GameObject headerCanvas;
    public GameObject bottomCanvas;
    public BottomMenu[] bottomMenu;

    public Text coinText;
    public Text cashText;
    public Text trollTokenText;
    public Text levelText;
    public Image maskIcon;

    public GameObject alertPanelObj;
    public Text alertText;
    public GameObject quitConfirmPanelObj;
    public GameObject purchaseLoadingPanelObj;

    public Sprite[] number1Sprites;
    public Sprite[] number2Sprites;
    public Sprite[] clanMarkSprites;

    string menuSceneName = "NewMenu";

    /// <summary>
    /// Alerts raised while one is open wait here and show in order as each one is closed.
    /// </summary>
    Queue<string> alertQueue = new Queue<string>();

    public bool isAlertOn { get { return alertPanelObj.activeInHierarchy; } }

    public void Alert(string msg)
    {
        if (isAlertOn)
        {
            alertQueue.Enqueue(msg);
            return;
        }
        alertText.text = msg;
        // The panel's AlertCanvas plays the alert sound when it is enabled.
        alertPanelObj.SetActive(true);
    }

    public void CloseAlert()
    {
        alertPanelObj.SetActive(false);
        if (alertQueue.Count > 0)
        {
            Alert(alertQueue.Dequeue());
        }
    }

    /// <summary>
    /// Shows the equipped mask of the current deck in the header, or the plain face when none is
    /// worn.
    /// </summary>
    public void UiUpdateMask()
    {
        DataObtainMask usedMask = DataObtainMask.UsedMask();
        maskIcon.sprite = usedMask != null ? usedMask.Data.sprite : DataMask.NormalSprite;
    }

    /// <summary>
    /// The header and bottom bar show only in the menu; there a page queued with
    /// PageManager.RegistNextSelect opens.
    /// </summary>
    void OnActiveSceneChanged(Scene prev, Scene next)
    {
        bool isMenu = next.name.Equals(menuSceneName);
        headerCanvas.SetActive(isMenu);
        bottomCanvas.SetActive(isMenu);
        if (isMenu)
        {
            StartCoroutine(IePlayRegisted());
        }
    }

    IEnumerator IePlayRegisted()
    {
        // Pages register in their Start, so the queued page is opened a frame later.
        yield return null;
        PageManager.Instance.PlayRegisted();
    }
    #endregion

    #region 사운드
    public AudioSource audioCancel;
    public AudioSource audioClick;
    public AudioSource audioRelease;
    public AudioSource audioUse;
    public AudioSource audioCoin;
    public AudioSource audioAlert;
    public AudioSource audioTimer;
    public AudioSource audioWin;
    public AudioSource audioReady;
    public AudioSource audioDanger;
    public AudioSource audioBeep;
    public AudioSource audioMaskBoxBreak;
    public AudioSource audioMaskBoxMove;
    public AudioSource audioBgmNormal;
    public AudioSource audioBgmBattle;

    /// <summary>
    /// An absent key counts as on, like the other settings; it keeps the music off.
    /// </summary>
    public bool IsSoundOn
    {
        get { return PlayerPrefs.GetInt(Const.SOUND_ON, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(Const.SOUND_ON, value ? 1 : 0);
            PlayerPrefs.Save();
            audioBgmNormal.Stop();
            BgmNormal();
        }
    }

    public bool IsVibrateOn
    {
        get { return PlayerPrefs.GetInt(Const.VIBRATE_ON, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(Const.VIBRATE_ON, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public void BgmNormal()
    {
        audioBgmBattle.Stop();
        if (IsSoundOn) audioBgmNormal.Play();
    }

    public void BgmBattle()
    {
        audioBgmNormal.Stop();
        if (IsSoundOn) audioBgmBattle.Play();
    }

    public void Vibrate()
    {
        if (IsVibrateOn) Handheld.Vibrate();
    }
    #endregion

    #region 씬 이동
    /// <summary>
    /// The stage's type column names the match scene it is played in, e.g. Timeattack.
    /// </summary>
    public void StartStory()
    {
        SceneManager.LoadScene(DataMap.CurrentMap.CurrentStage.type);
    }

    public void StartChallenge()
    {
        SceneManager.LoadScene("MainChallenge");
    }
    #endregion

    #region 튜토리얼 / 리뷰
    /// <summary> Help pages during a match, one for each number of stages cleared. </summary>
    public GameObject[] mainHelpObjs;
    public GameObject menuHelpObj;
    public GameObject getPointHelpObj;
    public GameObject getSkillHelpObj;

    const string REVIEW_ALERT = "REVIEW_ALERT";

    /// <summary>
    /// Opens a help page the first time only; returns true when it opened.
    /// </summary>
    bool ShowTutorialOnce(string key, GameObject helpObj)
    {
        if (PlayerPrefs.GetInt(key, 0) == 1) return false;
        PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.Save();
        helpObj.SetActive(true);
        return true;
    }

    /// <summary>
    /// After a stage is advanced, the help page for the stages cleared so far opens once.
    /// </summary>
    public void TutorialCheck()
    {
        int page = DataMap.SumBestStageLevel;
        if (page < mainHelpObjs.Length)
        {
            ShowTutorialOnce(Const.TUTORIAL_MAIN_HELP + page, mainHelpObjs[page]);
        }
    }

    /// <summary>
    /// At most one help page per menu visit: the menu help first, then the point help once a
    /// level-up has given points, then the skill help once a second skill slot is open.
    /// </summary>
    public void TutorialCheckInMenuScene()
    {
        if (ShowTutorialOnce(Const.TUTORIAL_MENU_HELP, menuHelpObj)) return;
        if (Level > 1 && ShowTutorialOnce(Const.TUTORIAL_GET_POINT, getPointHelpObj)) return;
        if (DataSkill.UnlockLevel > 1) ShowTutorialOnce(Const.TUTORIAL_GET_SKILL, getSkillHelpObj);
    }

    /// <summary>
    /// Asks once per install for a store review and opens the store page.
    /// </summary>
    public void ReviewAlert()
    {
        if (PlayerPrefs.GetInt(REVIEW_ALERT, 0) == 1) return;
        PlayerPrefs.SetInt(REVIEW_ALERT, 1);
        PlayerPrefs.Save();
        Alert(Const.REVIEW_COMENT);
        Application.OpenURL(Const.REVIEW_URL);
    }
    #endregion
}
