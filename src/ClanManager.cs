/*
 * Drives a clan screen: JSON-serializable response types parse server data, and a singleton
 * MonoBehaviour turns that data into UI and sends player actions to NetworkingManager. Loading
 * runs as a loop: Load schedules NetworkingManager.LoadClan after a delay, and LoadCallback takes
 * the response. LoadCallback rebuilds the member, contribution and chat views and, while the main
 * canvas is enabled, schedules the next load five seconds later. Actions such as donating, buying,
 * founding, searching and inviting check local costs first, then send a request whose result comes
 * back through methods such as FindOpenCallback, JoinCallback and InviteCallback. Static fields
 * hold the player's clan id, position and levels so ClanMemberList rows can read them without a
 * reference; clanId -1 means no clan.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ScottGarland;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
/// <summary>
/// Wrapper for a clan search response; FindOpenCallback reads only its clans list.
/// </summary>
[Serializable]
public class JsonClanList
{
    public int resultCode;
    public List<JsonClan> clans;
    public string error;
}

/// <summary>
/// Clan state as sent by the server and read by LoadCallback; several fields default to -1, so a
/// reply that omits clan_id reads as not being in a clan.
/// </summary>
[Serializable]
public class JsonClan : ISerializationCallbackReceiver
{
    public int resultCode;
    public int clan_id = -1;
    public int mark_index;
    public int clan_position;
    public int prev_raid_level;
    /// <summary>
    /// Raid damage arrives as a string; OnAfterDeserialize fills _current_raid_damage from it.
    /// </summary>
    public string current_raid_damage;
    /// <summary>
    /// rank -1 shows "-", and a rank_rate of 0.1 or less switches the display from a percentage to
    /// the plain rank.
    /// </summary>
    public int rank = -1;
    public float rank_rate = -1;
    public float _current_raid_damage;

    public List<JsonClanChat> chats;
    public List<JsonClanMember> members;
    public int clan_contribute_level;
    public int clan_current_raid_level;
    public float clan_raid_next_hp;
    public int remain_seconds_reset;
    public int my_contribute_level;
    public int my_remain_point;
    public int my_remain_seconds_raid;

    public int my_need_dia_raid;

    public int dia;
    public string name;
    public string message;
    public int min_level;
    public int member_max_count;
    public float my_damage;
    /// <summary>
    /// Left at -1 when absent, in which case LoadCallback keeps its current prevChatId.
    /// </summary>
    public int prev_chat_id = -1;

    public string error;

    public void OnBeforeSerialize()
    {
    }

    /// <summary>
    /// Runs after the JSON fields are filled. The parse is skipped when clan_id stayed -1, so a
    /// no-clan reply need not carry damage. With a clan, current_raid_damage must be a numeric
    /// string, read with the invariant culture so "1234.5" parses the same under any locale, or
    /// float.Parse throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        if (clan_id != -1)
        {
            _current_raid_damage = float.Parse(current_raid_damage, CultureInfo.InvariantCulture);
        }
    }
}

/// <summary>
/// One chat entry; UpdateChat reads the parsed _damage rather than the damage string.
/// </summary>
[Serializable]
public class JsonClanChat : ISerializationCallbackReceiver
{
    public int chat_id = -1;
    public int mb_no = -1;
    public string nickname;
    public string message;
    public float _damage;
    public int donate_cash;
    public string damage;

    /// <summary>
    /// Converts the damage string only for real entries, where chat_id is not -1.
    /// </summary>
    public void OnAfterDeserialize()
    {
        if (chat_id != -1)
        {
            _damage = float.Parse(damage, CultureInfo.InvariantCulture);
        }
    }

    public void OnBeforeSerialize()
    {
    }
}


/// <summary>
/// One member entry, used for the own clan in LoadCallback and for another clan's list in
/// SetClanMemberListForJoinList.
/// </summary>
[Serializable]
public class JsonClanMember : ISerializationCallbackReceiver
{
    public int clan_id = -1;
    public int mb_no = -1;
    public int level;
    /// <summary>
    /// 10 marks the leader: ClanMemberList.Init shows the crown for it.
    /// </summary>
    public int clan_position = -1;
    public string nickname;
    public string clan_damage;
    public float _clan_damage;
    public int clan_point;
    public int clan_remain_point;
    public int clan_contribute_level;
    public bool is_online;


    /// <summary>
    /// Converts clan_damage only for entries whose clan_id was sent.
    /// </summary>
    public void OnAfterDeserialize()
    {
        if (clan_id != -1)
        {
            _clan_damage = float.Parse(clan_damage, CultureInfo.InvariantCulture);
        }
    }

    public void OnBeforeSerialize()
    {
    }
}


/// <summary>
/// Singleton screen controller; Instance returns the first component that ran Awake.
/// </summary>
public class ClanManager : MonoBehaviour
{
    public Canvas canvas;

    public Image chatTab;
    public Image memberTab;
    public GameObject chatWrap;
    public GameObject memberWrap;
    public RectTransform chatContent;
    public RectTransform memberContent;
    public ChatList chatListPrefab;
    public Text chatNamePrefab;
    public ClanList clanListPrefab;
    public ClanMemberList clanMemberListPrefab;

    public Canvas clanFound;
    public Canvas clanSetting;
    public InputField[] clanFoundInputFields;
    public Text clanSettingName;
    public InputField clanSettingMessage;
    public Text clanFoundMinChallengeLevel;
    public Text clanSettingMinChallengeLevel;
    public GameObject noClanWrap;
    public GameObject haveClanWrap;
    public Canvas findListCanvas;
    public GameObject findListLoadingPanel; //전용 로딩 UI
    public GameObject notJoinableClanText;
    /// <summary>
    /// minLevel is the value being edited in the found or setting dialog; oriMinLevel is the clan's
    /// saved value from the last LoadCallback and is the starting point in SettingOpen.
    /// </summary>
    private int minLevel;
    private int oriMinLevel;
    public Canvas canvasManage;
    public Canvas canvasDonate;
    public Canvas canvasBuyRuneBox;
    public Canvas canvasChangeMark;
    public Text textPriceBuyRune;

    public Text textName;
    public Text textClanDia;
    public Text textClanDiaInManage;

    public Text textFoundDia;
    public Text textFoundToken;

    public Image textMark;
    public Text textMessage;
    public Text textMemberCount;
    public Text textRank;
    public Text textMinChallengeLevel;
    public Text textFlagDamage;
    public Text textCoinPlus;
    public Text textExpPlus;

    public Color tabSelectedColor;
    public Color tabOriColor;

    /// <summary>
    /// Shared with ClanMemberList; -1 means no clan, and position 10 is the rank that may manage
    /// the clan and remove members.
    /// </summary>
    public static int clanId;
    public static int clanPosition;

    public Transform joinListTransform;
    public GameObject btnSetting;

    public Canvas inviteCanvas;
    public InputField chatInput;
    public ScrollRect chatScrollRect;

    public Transform contributeListTf;
    public ClanContributeList contributeListPrefab;

    public Text textContributeLevel;
    public Text textContributeLevelPoint;
    public Image gageContributeLevelPoint;
    public Text textRaidLevelHint;
    public Text textRaidHp;
    public Text textRaidHpRate;
    public Image gageRaidHp;
    public Text textRemainTimeToReset;
    public Text textRemainTimeToRaid;
    public Text textRemainDiaToRaid;
    public GameObject buttonGoRaid;
    public GameObject buttonGoRaidByDia;
    public GameObject clanLoadingPanel;
    public Sprite spriteNoClan;
    public Text textExpandPrice;
    public ClanTip clanTip;
    /// <summary>
    /// PlayerPrefs key that stores 1 once the tip pages have been shown.
    /// </summary>
    const string viewClanTip = "ClanTip";

    /// <summary>
    /// Written by LoadCallback and combined by the level properties below.
    /// </summary>
    public static int clanCurrentRaidLevel;
	public static int clanPrevRaidLevel;
	private float clanCurrentRaidDamage;
	private float clanRaidNextHp;
	public static int clanContributeLevel;

    public static ClanManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Reads the stored flag; assigning any value stores 1, so the flag can only be turned on.
    /// </summary>
    bool isViewClanTip
    {
        get
        {
            return PlayerPrefs.GetInt(viewClanTip, 0) == 1;
        }

        set
        {
            PlayerPrefs.SetInt(viewClanTip, 1);
            PlayerPrefs.Save();
        }
    }
    List<ChatList> chatList = new List<ChatList>();
    List<ClanMemberList> clanMemberList = new List<ClanMemberList>();
    List<ClanContributeList> clanContributeList = new List<ClanContributeList>();
    List<ClanList> clanList = new List<ClanList>();
    List<ClanMemberList> clanMemberListForJoinList = new List<ClanMemberList>();

    /// <summary>
    /// Total level is the raid levels plus the contribution level: current raid 3, previous raid 2
    /// and contribution 4 give 9.
    /// </summary>
    public static int clanLevel
    {
        get
        {
            return clanRaidLevel + clanContributeLevel;
        }
    }

    public static int clanRaidLevel
    {
        get
        {
            return clanCurrentRaidLevel + clanPrevRaidLevel;
        }
    }

    /// <summary>
    /// With clanLevel 9 this gives 2.27, expPlus gives 1.09 and coinPlus gives 1.18; LoadCallback
    /// prints them as "x 2.27" and so on.
    /// </summary>
    public static float flagDamage
    {
        get
        {
            return 2 + clanLevel * 0.03f;
        }
    }

    public static float expPlus
    {
        get
        {
            return 1 + clanLevel * 0.01f;
        }
    }

    public static float coinPlus
    {
        get
        {
            return 1 + clanLevel * 0.02f;
        }
    }

    static ClanManager instance = null;

    /// <summary>
    /// Cost of founding a clan in tokens; needDiaFoundClan is the diamond alternative.
    /// </summary>
    const int needTokenFoundClan = 2000;

    public Transform memberListForJoinListTransform;
    public Canvas memberListCanvasForJoinList;
    /// <summary>
    /// Shows another clan's members on a separate canvas. It scrolls to the top, then destroys the
    /// previous rows in reverse so RemoveAt keeps the indices valid, then adds one row per entry.
    /// </summary>
    public void SetClanMemberListForJoinList(List<JsonClanMember> memberDicList)
    {
        memberListCanvasForJoinList.enabled = true;
        memberListCanvasForJoinList.GetComponentInChildren<ScrollRect>().normalizedPosition = Vector2.one;
        for (int i = clanMemberListForJoinList.Count - 1; i >= 0; i--)
        {
            Destroy(clanMemberListForJoinList[i].gameObject);
            clanMemberListForJoinList.RemoveAt(i);
        }

        for (int i = 0; i < memberDicList.Count; i++)
        {
            ClanMemberList member = Instantiate(clanMemberListPrefab, memberListForJoinListTransform);
            member.Init(memberDicList[i]);
            clanMemberListForJoinList.Add(member);
        }
    }

    const int needDiaFoundClan = 800;

    /// <summary>
    /// prevChatMbNo is the sender of the last shown chat, used to hide repeated nicknames;
    /// prevChatId is the chat cursor that LoadCallback updates; inviteUser lists member numbers
    /// invited in this session.
    /// </summary>
    int prevChatMbNo = -1;
    public int prevChatId = 0;
    List<int> inviteUser = new List<int>();
    /// <summary>
    /// Only the first instance registers and initialises, and a later one leaves the singleton
    /// unchanged. It fills in the founding costs, then shows the no-clan view or starts an
    /// immediate load, and hides the chat input by scaling it to zero.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            textFoundToken.text = needTokenFoundClan.ToString("N0");
            textFoundDia.text = needDiaFoundClan.ToString("N0");


            if (clanId == -1)
            {
                NoClanUpdate();
            }
            else
            {
                Load(0);
            }
            chatInput.transform.localScale = Vector3.zero;
        }
    }

    public Canvas fireCanvas;
    public Text fireHint;
    int fireMbNo;

    /// <summary>
    /// Shows the loading panel, which NoClanUpdate or LoadCallback hides again. The tip pages
    /// appear on the first visit only, and then the view refreshes.
    /// </summary>
    void OnSelectPage()
    {
        clanLoadingPanel.SetActive(true);
        if (!isViewClanTip)
        {
            clanTip.Init();
            isViewClanTip = true;
        }
        if (clanId == -1)
        {
            NoClanUpdate();
        }
        else
        {
            Load(0);
            ScrollBottom();
        }

    }

    /// <summary>
    /// Stops the load loop so no LoadClan requests are queued while the page is away, and also
    /// stops other coroutines such as the min-level editor.
    /// </summary>
    void OnUnselectPage()
    {
        StopRoutineLoad();
        StopAllCoroutines();
    }

    /// <summary>
    /// Compares the clan's diamonds, not the player's, with priceForExpandMember.
    /// </summary>
    public void Expand()
    {
        if (priceForExpandMember > clanJsonData.dia)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(33));
            return;
        }
        NetworkingManager.Instance.ClanExpand();
    }

    /// <summary>
    /// Uses the member number stored by ConfirmFire, so ConfirmFire must run first.
    /// </summary>
    public void Fire()
    {
        NetworkingManager.Instance.ClanFire(fireMbNo);
    }

    /// <summary>
    /// Opens the confirmation with the nickname inserted into string 353 and remembers which member
    /// to remove.
    /// </summary>
    public void ConfirmFire(int mb_no, string nickname)
    {
        fireCanvas.enabled = true;
        fireHint.text = string.Format(LocalizeManager.instance.GetString(353), nickname);
        fireMbNo = mb_no;
    }
    /// <summary>
    /// 0 : CHAT
    /// 1 : Member
    /// </summary>
    public void OnClickTap(int tabIndex)
    {
        if (tabIndex == 0)
        {
            chatTab.color = tabSelectedColor;
            memberTab.color = tabOriColor;
            chatWrap.SetActive(true);
            memberWrap.SetActive(false);
        }
        else
        {
            memberTab.color = tabSelectedColor;
            chatTab.color = tabOriColor;
            memberWrap.SetActive(true);
            chatWrap.SetActive(false);
        }
    }
    
    /// <summary>
    /// Returns to the no-clan view. It clears the clan id and position and resets the chat cursors
    /// so a later clan starts with an empty history. It also destroys every chat row together with
    /// its name label.
    /// </summary>
    public void NoClanUpdate()
    {
        prevChatMbNo = 0;
        prevChatId = 0;
        prevChatListCount = 0;

        clanId = -1;
        clanPosition = -1;
        noClanWrap.SetActive(true);
        haveClanWrap.SetActive(false);
        for (int i = chatList.Count - 1; i >= 0; i--)
        {
            if (chatList[i].nameText != null)
            {
                Destroy(chatList[i].nameText.gameObject);
            }
            Destroy(chatList[i].gameObject);
            chatList.RemoveAt(i);
        }
        clanLoadingPanel.SetActive(false);
    }

    /// <summary>
    /// Chat count at the last layout pass; Update lays the rows out again only when this differs.
    /// </summary>
    int prevChatListCount;
    /// <summary>
    /// Lays out chat rows top to bottom with a 15 unit margin and a 5 unit gap: heights 40 and 60
    /// place rows at -15 and -60 and make the content 125 tall. It scrolls to the bottom on the
    /// first fill or when the newest line is the player's own, and leaves the position alone for
    /// others' messages.
    /// </summary>
    void Update()
    {
        // Returning here keeps prevChatListCount as it is; NoClanUpdate zeroes it, so the next
        // batch counts as a first fill.
        if (chatList.Count == 0)
        {
            return;
        }

        if (prevChatListCount == chatList.Count)
        {
            return;
        }

        float y = 15;
        for (int i = 0; i < chatList.Count; i++)
        {
            chatList[i].Set(-y);
            y += chatList[i].GetHeight + 5;
        }

        chatContent.sizeDelta = new Vector2(chatContent.sizeDelta.x, y);
        if (canvas.enabled)
        {
            if (prevChatListCount == 0 || chatList[chatList.Count - 1].mb_no == GameManager.Instance.MemberNo)
            {
                ScrollBottom();
            }
        }
        prevChatListCount = chatList.Count;
    }

    public void DonateOpen()
    {
        canvasDonate.enabled = true;
    }

    /// <summary>
    /// The donation is paid from the player's own Cash, 200 per request, and both dialogs close
    /// before the request.
    /// </summary>
    public void Donate()
    {
        int requireDia = 200;
        if (GameManager.Instance.Cash < requireDia)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(33));
            return;
        }
        canvasDonate.enabled = false;
        canvasManage.enabled = false;
        NetworkingManager.Instance.ClanDonate(requireDia);
    }

    public void BuyRuneBoxOpen()
    {
        canvasBuyRuneBox.enabled = true;
    }

    /// <summary>
    /// The rune box is paid from the clan treasury at members × 140, so 5 members cost 700.
    /// </summary>
    public void BuyRuneBox()
    {
        if (clanJsonData.dia < PriceRuneBox)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(359));
            return;
        }
        canvasBuyRuneBox.enabled = false;
        canvasManage.enabled = false;
        NetworkingManager.Instance.ClanBuyRune(PriceRuneBox);
    }

    public void ChangeMarkOpen()
    {
        canvasChangeMark.enabled = true;
    }

    /// <summary>
    /// Changing the mark costs 200 clan diamonds.
    /// </summary>
    public void ChangeMark()
    {
        int requireDia = 200;
        if (clanJsonData.dia < requireDia)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(359));
            return;
        }
        canvasChangeMark.enabled = false;
        canvasManage.enabled = false;
        NetworkingManager.Instance.ClanMarkChange(requireDia);
    }

    /// <summary>
    /// Empty or null text sends nothing; the field is cleared before the request goes out.
    /// </summary>
    public void SubmitChat(string str)
    {
        if (str != null && str.Length > 0)
        {
            chatInput.text = string.Empty;
            NetworkingManager.Instance.ClanChatSubmit(str, BigInteger.nOne);
        }
    }

    /// <summary>
    /// Founding needs a player level above 100, so level 100 itself is refused. Opening clears the
    /// inputs, starts the minimum level at 0 and restarts the editing coroutine so only one runs.
    /// </summary>
    public void FoundOpen()
    {
        if(GameManager.Instance.Level <= 100)
        {
            string str = string.Format(LocalizeManager.instance.GetString(360), 100);
            GameManager.Instance.Alert(str);
            return;
        }

        clanFound.enabled = true;
        for (int i = 0; i < clanFoundInputFields.Length; i++)
        {
            clanFoundInputFields[i].text = string.Empty;
        }

        minLevel = 0;
        if (checkMinLevelPush != null)
        {
            StopCoroutine(checkMinLevelPush);
        }
        checkMinLevelPush = StartCoroutine(CheckMinLevelPush());
    }

    public void FoundClose()
    {
        clanFound.enabled = false;
        StopCoroutine(checkMinLevelPush);
    }

    public void FoundByDia()
    {
        Found(needDiaFoundClan, 0);
    }

    public void FoundByToken()
    {
        Found(0, needTokenFoundClan);
    }
    /// <summary>
    /// Checks diamonds, then tokens. Each caller passes 0 for the currency it does not use, so only
    /// one check can fail. The first two input fields are sent as the two text arguments.
    /// </summary>
    void Found(int dia, int token)
    {
        if (GameManager.Instance.Cash < dia)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(33));
            return;
        }

        if (GameManager.Instance.TrollToken < token)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(55));
            return;
        }

        NetworkingManager.Instance.ClanFound(clanFoundInputFields[0].text, clanFoundInputFields[1].text, minLevel, token, dia);
    }



    /// <summary>
    /// Handle of the pending delayed load; restarts go through StopRoutineLoad so at most one is
    /// queued.
    /// </summary>
    Coroutine routineLoad;
    void StopRoutineLoad()
    {
        if (routineLoad != null)
        {
            StopCoroutine(routineLoad);
        }
    }

    /// <summary>
    /// Stops polling before leaving so a queued load does not fire afterwards.
    /// </summary>
    public void Exit()
    {
        StopRoutineLoad();
        NetworkingManager.Instance.ClanExit();
    }

    /// <summary>
    /// Clears the old result rows and shows the loading panel until FindOpenCallback arrives.
    /// </summary>
    public void FindOpen()
    {
        findListLoadingPanel.SetActive(true); //로딩 중... UI
        for (int i = clanList.Count - 1; i >= 0; i--)
        {
            Destroy(clanList[i].gameObject);
            clanList.RemoveAt(i);
        }

        NetworkingManager.Instance.FindClan();

    }

    /// <summary>
    /// Rebuilds the result list and shows the no-joinable text when no clan came back. It then
    /// scrolls to the top and hides the loading panel.
    /// </summary>
    public void FindOpenCallback(JsonClanList json)
    {
        for (int i = clanList.Count - 1; i >= 0; i--)
        {
            Destroy(clanList[i].gameObject);
            clanList.RemoveAt(i);
        }

        for (int i = 0; i < json.clans.Count; i++)
        {
            ClanList clan = Instantiate(clanListPrefab, joinListTransform);
            clan.Init(json.clans[i]);
            clanList.Add(clan);
        }

        notJoinableClanText.SetActive(clanList.Count == 0);

        findListCanvas.GetComponentInChildren<ScrollRect>().normalizedPosition = Vector2.one;
        findListLoadingPanel.SetActive(false);
    }

    public void SettingClose()
    {
        clanSetting.enabled = false;
        StopCoroutine(checkMinLevelPush);
    }

    /// <summary>
    /// Editing starts from the saved minimum level, and the coroutine is restarted.
    /// </summary>
    public void SettingOpen()
    {
        clanSetting.enabled = true;
        clanSettingMessage.text = textMessage.text;

        minLevel = oriMinLevel;


        if (checkMinLevelPush != null)
        {
            StopCoroutine(checkMinLevelPush);
        }
        checkMinLevelPush = StartCoroutine(CheckMinLevelPush());

        clanSettingMinChallengeLevel.text = minLevel.ToString();
    }


    /// <summary>
    /// Sends the edited message and minLevel, and closes only the manage canvas.
    /// </summary>
    public void Setting()
    {
        canvasManage.enabled = false;
        NetworkingManager.Instance.ClanSetting(clanSettingMessage.text, minLevel, false);
    }

    Coroutine checkMinLevelPush = null;
    /// <summary>
    /// Runs every 0.08 s while a dialog is open. Each tick adds the delta set by the pointer
    /// handlers, so holding a button repeats the step. The result is clamped between 0 and the
    /// player's level rounded down to tens, so level 157 caps at 150. At 0 both labels show string
    /// 328 instead of the number. The player level is read once at start.
    /// </summary>
    IEnumerator CheckMinLevelPush()
    {
        int level = GameManager.Instance.Level;
        while (true)
        {
            minLevel += minLevelDelta;
            minLevel = Mathf.Clamp(minLevel, 0, level / 10 * 10);
            clanFoundMinChallengeLevel.text = minLevel.ToString();
            clanSettingMinChallengeLevel.text = minLevel.ToString();

            if(minLevel == 0)
            {
                clanFoundMinChallengeLevel.text = LocalizeManager.instance.GetString(328);
                clanSettingMinChallengeLevel.text = LocalizeManager.instance.GetString(328);
            }
            yield return new WaitForSeconds(0.08f);
        }
    }

    /// <summary>
    /// Step per tick while a button is held; MinLevelPointerUp resets it to 0 so the value stops
    /// changing.
    /// </summary>
    int minLevelDelta;
    public void MinLevelPointerDown(int delta)
    {
        minLevelDelta = delta;
    }

    public void MinLevelPointerUp()
    {
        minLevelDelta = 0;
    }


    /// <summary>
    /// After joining, switches to the clan page, closes the search list and loads at once.
    /// </summary>
    public void JoinCallback()
    {
        PageManager.Instance.Select("Clan");
        findListCanvas.enabled = false;
        Load(0f);
    }

    int PriceRuneBox
    {
        get
        {
            return clanJsonData.members.Count * 140;
        }
    }

    /// <summary>
    /// Appends one row per chat in order. A line from the same sender as the line before gets no
    /// nickname. prevChatMbNo carries over between batches, so a new batch that continues the same
    /// sender also omits it.
    /// </summary>
    void UpdateChat(List<JsonClanChat> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            string message = list[i].message;
            string nickname = list[i].nickname;
            float damage = list[i]._damage;
            int mb_no = list[i].mb_no;
            int donate_cash = list[i].donate_cash;
            ChatList chat = Instantiate(chatListPrefab, chatContent.transform);
            if (mb_no == prevChatMbNo)
            {
                chat.Init(mb_no, message, damage, donate_cash);
            }
            else
            {
                chat.Init(mb_no, message, damage, donate_cash, nickname);
            }
            chatList.Add(chat);
            prevChatMbNo = mb_no;
        }
    }

    public void ScrollBottom()
    {
        chatScrollRect.normalizedPosition = Vector2.zero;
    }

    /// <summary>
    /// Cancels any pending load and schedules NetworkingManager.LoadClan after f seconds.
    /// </summary>
    public void Load(float f)
    {
        StopRoutineLoad();
        routineLoad = StartCoroutine(IeLoad(f));
    }

    IEnumerator IeLoad(float f)
    {
        yield return new WaitForSeconds(f);
        NetworkingManager.Instance.LoadClan();
    }
    JsonClan clanJsonData;


    /// <summary>
    /// The expansion price is (member_max_count - 7) × 100, so 10 slots cost 300; it is -1 before
    /// any clan data has loaded, which LoadCallback shows as "-".
    /// </summary>
    int priceForExpandMember
    {
        get
        {
            if (clanJsonData == null)
            {
                return -1;
            }
            int memberCount = clanJsonData.member_max_count;
            return (memberCount - 7) * 100;
        }
    }

    /// <summary>
    /// A remain_seconds_reset at or above this value shows string 361 instead of a countdown.
    /// </summary>
    const int RESET_TIMER = 12524400;
    /// <summary>
    /// Applies a clan response. clan_id -1 stops polling and switches to the no-clan view;
    /// otherwise the data is stored and the labels are updated. The raid and contribution levels
    /// are written before textName and the bonus labels so clanLevel reads the new values.
    /// </summary>
    public void LoadCallback(JsonClan json)
    {
        if (json.clan_id == -1)
        {
            StopRoutineLoad();
            NoClanUpdate();
            return;
        }

        clanJsonData = json;


        // -1 shows "-", a rank_rate up to 0.1 shows the rank through string 201, and anything else
        // shows a percentage through string 421, so 0.25 prints 25.
        if (json.rank == -1)
        {
            textRank.text = "-";
        }
        else if (json.rank_rate <= 0.1f)
        {
            textRank.text = string.Format(LocalizeManager.instance.GetString(201), json.rank);
        }
        else
        {
            textRank.text = string.Format(LocalizeManager.instance.GetString(421), (json.rank_rate*100f).ToString("N0"));
        }

        textClanDia.text = json.dia.ToString("N0");
        textClanDiaInManage.text = json.dia.ToString("N0");


        clanPrevRaidLevel = json.prev_raid_level;
        clanCurrentRaidLevel = json.clan_current_raid_level;
        clanRaidNextHp = json.clan_raid_next_hp;
        clanCurrentRaidDamage = json._current_raid_damage;

        if(priceForExpandMember < 0)
        {
            textExpandPrice.text = "-";
        }
        else
        {
            textExpandPrice.text = priceForExpandMember.ToString("N0");
        }

        textRaidHp.text = LocalizeManager.GetNumText(clanCurrentRaidDamage) + " / " + LocalizeManager.GetNumText(clanRaidNextHp);

        // Fraction of raid HP dealt: 300 of 1200 gives 0.25, shown as 25.0% by P1 and used as the
        // gauge fill.
        float rate = clanCurrentRaidDamage / clanRaidNextHp;
        textRaidHpRate.text = rate.ToString("P1");
        gageRaidHp.fillAmount = rate;

        textRaidLevelHint.text = string.Format(LocalizeManager.instance.GetString(322), clanCurrentRaidLevel);

        clanContributeLevel = json.clan_contribute_level;
        int remainSecondsReset = json.remain_seconds_reset;
        if (remainSecondsReset >= RESET_TIMER)
        {
            textRemainTimeToReset.text = LocalizeManager.instance.GetString(361);
        }
        else
        {
            textRemainTimeToReset.text = SecondToRemainStr(remainSecondsReset);
        }

        int remainSeconds = json.my_remain_seconds_raid;
        int razidByDia = json.my_need_dia_raid;
        // With no wait left the free raid button shows; otherwise the diamond button shows with
        // its cost and the remaining time.
        if (remainSeconds <= 0)
        {
            buttonGoRaid.SetActive(true);
            buttonGoRaidByDia.SetActive(false);
        }
        else
        {
            buttonGoRaid.SetActive(false);
            buttonGoRaidByDia.SetActive(true);
            textRemainDiaToRaid.text = razidByDia.ToString("N0");
            textRemainTimeToRaid.text = SecondToRemainStr(remainSeconds);
        }


        // Each contribution level needs 10 points, so 4 remaining points fill the gauge to 0.4.
        int requireContibutePoint = 10;
        int remain = json.my_remain_point;
        textContributeLevel.text = json.my_contribute_level.ToString();
        textContributeLevelPoint.text = string.Format(LocalizeManager.instance.GetString(362), remain, requireContibutePoint);
        gageContributeLevelPoint.fillAmount = (float)remain / (float)requireContibutePoint;
        	



        textPriceBuyRune.text = PriceRuneBox.ToString();
        // clanId and clanPosition are set before the member rows are built, because
        // ClanMemberList.Init compares against them for the crown, kick button and online flag.
        clanId = json.clan_id;
        textMemberCount.text = json.members.Count + "/" + json.member_max_count;
        textMark.sprite = GameManager.Instance.clanMarkSprites[json.mark_index];

        clanPosition = json.clan_position;
        // Raid 5 and contribution 4 give "Name Lv.9 ( 5 + 4 )", with the level part in a smaller
        // font.
        textName.text = json.name 
            + " <size=30>Lv." + clanLevel + " ( " + clanRaidLevel + " + " + clanContributeLevel + " )</size>";
        clanSettingName.text = json.name;
        textMessage.text = json.message;
        if(json.min_level == 0)
        {
            textMinChallengeLevel.text = LocalizeManager.instance.GetString(328);
        }
        else
        {
            textMinChallengeLevel.text = "Lv." + json.min_level;
        }
        textFlagDamage.text = "x " + flagDamage.ToString("N2");
        textCoinPlus.text = "x " + coinPlus.ToString("N2");
        textExpPlus.text = "x " + expPlus.ToString("N2");

        // Saved for SettingOpen.
        oriMinLevel = json.min_level;

        noClanWrap.SetActive(false);
        haveClanWrap.SetActive(true);


        // Old member and contribution rows are destroyed before rebuilding.
        for (int i = clanMemberList.Count - 1; i >= 0; i--)
        {
            Destroy(clanMemberList[i].gameObject);
            clanMemberList.RemoveAt(i);
        }

        for (int i = clanContributeList.Count - 1; i >= 0; i--)
        {
            Destroy(clanContributeList[i].gameObject);
            clanContributeList.RemoveAt(i);
        }

        // totalDamage sums member damage so each contribution row gets its share: 200 of 800 gives
        // 0.25. Contribution rows follow the server's member order and are numbered from 1.
        float totalDamage = 0;
        for (int i = 0; i < json.members.Count; i++)
        {
            ClanMemberList member = Instantiate(clanMemberListPrefab, memberContent);
            member.Init(json.members[i]);
            totalDamage += member.damage;
            clanMemberList.Add(member);
        }

        for (int i = 0; i <clanMemberList.Count; i++)
        {
            ClanContributeList clanContribute = Instantiate(contributeListPrefab, contributeListTf);
            clanContributeList.Add(clanContribute);
            clanContribute.Init(i + 1, clanMemberList[i].nickname, clanMemberList[i].damage, clanMemberList[i].damage / totalDamage);
        }


        // -1 keeps the previous prevChatId; the chats in the reply are appended to the existing
        // rows.
        if (json.prev_chat_id != -1)
        {
            prevChatId = json.prev_chat_id;
        }
        UpdateChat(json.chats);

        // Only position 10 sees the settings button.
        btnSetting.SetActive(clanPosition == 10);

        // Polls again in 5 s only while the canvas is visible; otherwise the loop stops here until
        // Load is called again.
        if (canvas.enabled)
        {
            Load(5f);
        }
        clanLoadingPanel.SetActive(false);
    }

    public void StartRaid()
    {
        NetworkingManager.Instance.ClanRaidStart();
    }

    /// <summary>
    /// Example: 90061 s gives 1 day 1 hour 1 minute.
    /// </summary>
    string SecondToRemainStr(int second)
    {
        // Leftover seconds are dropped, and the largest nonzero unit picks the format: 3599 has 0
        // days and 0 hours, so string 383 shows 59 minutes.
        int day = second / 86400;
        int hour = second / 3600 % 24;
        int minute = second / 60 % 60;

        if (day > 0)
        {
            return string.Format(LocalizeManager.instance.GetString(381), day, hour, minute);
        }

        if (hour > 0)
        {
            return string.Format(LocalizeManager.instance.GetString(382), hour, minute);
        }

        return string.Format(LocalizeManager.instance.GetString(383), minute);
    }

    public InputField inviteMbNoInput;
    /// <summary>
    /// Rejects non-numbers, -1 and anyone already invited this session, then asks the server to
    /// check the target.
    /// </summary>
    public void Invite()
    {
        int result = -1;
        if (!int.TryParse(inviteMbNoInput.text, out result))
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(363));
            return;
        }

        if (result == -1)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(363));
            return;
        }

        if (inviteUser.Contains(result))
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(364));
            return;
        }

        NetworkingManager.Instance.CheckInvite(result);
    }

    /// <summary>
    /// Records the invite so Invite refuses repeats, then closes the dialog and confirms.
    /// </summary>
    public void InviteCallback(int recieverMbNo)
    {
        inviteUser.Add(recieverMbNo);
        inviteCanvas.enabled = false;
        GameManager.Instance.Alert(LocalizeManager.instance.GetString(365));
    }
}

/// <summary>
/// One member row; clicking it opens that member's profile.
/// </summary>
public class ClanMemberList : MonoBehaviour, IPointerClickHandler
{
    public Text textName;
    public Text textContributeLevel;
    public GameObject isOnline;
    public GameObject btnFire;
    public Image crown;
    public int mb_no;
    public float damage;
    public string nickname;
    public void OnPointerClick(PointerEventData eventData)
    {
        UserProfile.Instance.Get(mb_no);
    }

    /// <summary>
    /// The kick button shows only when the local player has position 10, the row is in the same
    /// clan and it is not the player's own row. The online dot also needs the same clan, so rows
    /// from another clan's list never show it.
    /// </summary>
    public void Init(JsonClanMember json)
    {
        nickname = json.nickname;
        textName.text = nickname;
        crown.enabled = json.clan_position == 10;
        btnFire.SetActive(ClanManager.clanPosition == 10 && json.clan_id == ClanManager.clanId && !(json.mb_no == GameManager.Instance.MemberNo));
        damage = json._clan_damage;
        textContributeLevel.text = LocalizeManager.instance.GetString(366) + " : " + json.clan_contribute_level;
        mb_no = json.mb_no;
        isOnline.SetActive(json.is_online && json.clan_id == ClanManager.clanId);
    }

    public void OnClickFire()
    {
        ClanManager.Instance.ConfirmFire(mb_no, nickname);
    }
}
