using System;
using System.Collections;
using System.Collections.Generic;
using GarvaDex;
using ScottGarland;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A persistent singleton that sends the game's saves and clan calls to the game server. Every call
/// posts a NETForm to Const.URL_BASE + path in a coroutine; a 200 reply sets the balances from its
/// REMAIN_* keys before the caller's follow-up runs, so amounts the caller already applied locally
/// and amounts nobody applied both end up as the server holds them.
/// </summary>
public class NetworkingManager : MonoBehaviour
{
    private static NetworkingManager instance = null;
    public static NetworkingManager Instance { get { return instance; } }

    const string NETWORK_ERROR_SCENE = "NetworkingError";
    const string CLAN_RAID_SCENE = "ClanAttack";
    /// <summary>
    /// The rune box of the shop (ShopBoxManager's first card).
    /// </summary>
    const int RUNE_BOX_ID = 5;

    void Awake()
    {
        // A duplicate from a scene reload destroys itself.
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Leaves for the network error scene; the scene change also stops the loading of the scene
    /// that called it.
    /// </summary>
    public void NetworkError()
    {
        if (SceneManager.GetActiveScene().name != NETWORK_ERROR_SCENE)
        {
            SceneManager.LoadScene(NETWORK_ERROR_SCENE);
        }
    }

    #region 전송
    /// <summary>
    /// The member's form: NETForm's fields, then the member number, session token and level.
    /// </summary>
    NETForm MemberForm()
    {
        NETForm form = new NETForm();
        form.AddFieldWithChecksum(Const.MB_NO, GameManager.Instance.MemberNo);
        form.AddFieldWithChecksum(Const.TOKEN, GameManager.Instance.Token);
        form.AddFieldWithChecksum(Const.LEVEL, GameManager.Instance.Level);
        return form;
    }

    void AddAmounts(NETForm form, long rewardCoin, int rewardToken, int rewardCash, BigInteger rewardExp, long needCoin, int needToken, int needCash)
    {
        form.AddFieldWithChecksum(Const.REWARD_COIN, rewardCoin);
        form.AddFieldWithChecksum(Const.REWARD_TOKEN, rewardToken);
        form.AddFieldWithChecksum(Const.REWARD_CASH, rewardCash);
        form.AddFieldWithChecksum(Const.REWARD_EXP, (rewardExp == null ? BigInteger.zero : rewardExp).ToString());
        form.AddFieldWithChecksum(Const.NEED_COIN, needCoin);
        form.AddFieldWithChecksum(Const.NEED_TOKEN, needToken);
        form.AddFieldWithChecksum(Const.NEED_CASH, needCash);
    }

    /// <summary>
    /// Owned items go under the load.php keys, so the next load gives back what was saved.
    /// </summary>
    void AddObtain(NETForm form, string dataKey, string data, string usedIndexKey, int[] usedIndex)
    {
        form.AddFieldWithChecksum(dataKey, data);
        form.AddFieldWithChecksum(usedIndexKey, usedIndex[0]);
        form.AddFieldWithChecksum(usedIndexKey + "2", usedIndex[1]);
        form.AddFieldWithChecksum(usedIndexKey + "3", usedIndex[2]);
    }

    void AddMask(NETForm form) { AddObtain(form, "obtain_mask_data", DataObtainMask.SaveData, "obtain_mask_used_index", DataObtainMask.UseIndexArray); }
    void AddGlove(NETForm form) { AddObtain(form, "obtain_glove_data", DataObtainGlove.SaveData, "obtain_glove_used_index", DataObtainGlove.UseIndexArray); }
    void AddCape(NETForm form) { AddObtain(form, "obtain_cape_data", DataObtainCape.SaveData, "obtain_cape_used_index", DataObtainCape.UseIndexArray); }
    void AddPet(NETForm form) { AddObtain(form, "obtain_pet_data", DataObtainPet.SaveData, "pet_used_index", DataObtainPet.UseIndexArray); }
    void AddRune(NETForm form) { form.AddFieldWithChecksum(Const.OBTAIN_RUNE, RuneManager.SaveData); }
    void AddBox(NETForm form) { form.AddFieldWithChecksum("obtain_box_data", DataObtainBox.SaveData); }

    /// <summary>
    /// Whatever a box gave (its type is rolled on opening), with the box list.
    /// </summary>
    void AddAllObtain(NETForm form)
    {
        AddMask(form);
        AddGlove(form);
        AddCape(form);
        AddPet(form);
        AddRune(form);
        AddBox(form);
    }

    void Post(string url, NETForm form, Action<Dictionary<string, object>, string> onSuccess, Action onFail = null, bool isBackground = false)
    {
        StartCoroutine(IePost(url, form, onSuccess, onFail, isBackground));
    }

    /// <summary>
    /// No reply (or no JSON) goes to the error scene, a refused call shows the server's error;
    /// background calls do neither.
    /// </summary>
    IEnumerator IePost(string url, NETForm form, Action<Dictionary<string, object>, string> onSuccess, Action onFail, bool isBackground)
    {
        form.AddChecksum();
        WWW www = new WWW(Const.URL_BASE + url, form);
        yield return www;

        var result = MiniJson.Deserialize(www.text) as Dictionary<string, object>;
        if (result == null || !result.ContainsKey(Const.RESULT_CODE) || GameManager.Instance.isOffline)
        {
            if (onFail != null) onFail();
            if (!isBackground) NetworkError();
            yield break;
        }
        if (!result[Const.RESULT_CODE].ToString().Equals("200"))
        {
            if (onFail != null) onFail();
            if (!isBackground && result.ContainsKey(Const.ERROR))
            {
                GameManager.Instance.Alert(result[Const.ERROR].ToString());
            }
            yield break;
        }

        UpdateRemain(result);
        if (onSuccess != null) onSuccess(result, www.text);
    }

    void UpdateRemain(Dictionary<string, object> result)
    {
        if (result.ContainsKey(Const.REMAIN_COIN))
            GameManager.Instance.Coin = long.Parse(result[Const.REMAIN_COIN].ToString());
        if (result.ContainsKey(Const.REMAIN_CASH))
            GameManager.Instance.Cash = int.Parse(result[Const.REMAIN_CASH].ToString());
        if (result.ContainsKey(Const.REMAIN_TROLLTOKEN))
            GameManager.Instance.TrollToken = int.Parse(result[Const.REMAIN_TROLLTOKEN].ToString());
        if (result.ContainsKey(Const.REMAIN_EXP))
            GameManager.Instance.Exp = new BigInteger(result[Const.REMAIN_EXP].ToString());
    }
    #endregion

    #region 유저
    /// <summary>
    /// The server moves an old float exp into exp_string.
    /// </summary>
    public void PostOldUserNeedExpFloat()
    {
        Post(Const.URL_OLDUSER_NEED_EXP_FLOAT, MemberForm(), null, null, true);
    }

    /// <summary>
    /// The server pays the hot-time diamonds once per window and says so with hotRewardCash.
    /// </summary>
    public void CheckHotTime()
    {
        NETForm form = MemberForm();
        form.AddFieldWithChecksum(Const.HOT_TIME, GameManager.Instance.lastHotTimeStr);
        Post(Const.URL_EVENT_HOTTIME, form, (result, text) =>
        {
            GameManager.Instance.lastHotTimeStr = result[Const.HOT_TIME].ToString();
            int reward = int.Parse(result["hotRewardCash"].ToString());
            if (reward != 0)
            {
                GameManager.Instance.Alert(string.Format(LocalizeManager.instance.GetString(413), reward));
            }
        }, null, true);
    }

    /// <summary>
    /// needCash was already taken by the caller; a refused name gives it back.
    /// </summary>
    public void StartSaveNickName(string nickname, int needCash)
    {
        NETForm form = MemberForm();
        form.AddFieldWithChecksum(Const.NICKNAME, nickname);
        form.AddFieldWithChecksum(Const.NEED_CASH, needCash);
        Post(Const.URL_USER_NICKNAME, form, (result, text) =>
        {
            GameManager.Instance.nickname = nickname;
        }, () =>
        {
            GameManager.Instance.Cash += needCash;
        });
    }

    /// <summary>
    /// Another player's record (the same keys as load.php); target_mb_no is the looked-up member,
    /// mb_no the asking player, as in every request.
    /// </summary>
    public void GetMember(int targetMbNo, Action<Dictionary<string, object>> onGot)
    {
        NETForm form = MemberForm();
        form.AddFieldWithChecksum("target_mb_no", targetMbNo);
        Post(Const.GET_MEMBER_URL, form, (result, text) => onGot(result));
    }

    /// <summary>
    /// The boost ad was watched; the server keeps the boost time for the next login.
    /// </summary>
    public void AdShowBoost()
    {
        Post(Const.URL_AD_SHOW_BOOST, MemberForm(), null, null, true);
    }

    /// <summary>
    /// The diamond ad was watched; the server pays within the day's count and answers the next wait
    /// and the count.
    /// </summary>
    public void AdShow(Action<Dictionary<string, object>> onPaid)
    {
        Post(Const.URL_AD_SHOW, MemberForm(), (result, text) => onPaid(result));
    }

    /// <summary>
    /// The SNS share is counted (the first one pays).
    /// </summary>
    public void SnsShareCount(Action<Dictionary<string, object>> onCounted)
    {
        Post(Const.URL_USER_SNS, MemberForm(), (result, text) => onCounted(result), null, true);
    }
    #endregion

    #region 저장
    /// <summary>
    /// The rewards were already added by the caller; the stage progress and box list go with
    /// them. onSaved runs only once the server has saved.
    /// </summary>
    public void StartSaveStageClear(int boxOrder, long rewardCoin, int rewardToken, int rewardCash, BigInteger rewardExp, Action onSaved)
    {
        NETForm form = MemberForm();
        AddAmounts(form, rewardCoin, rewardToken, rewardCash, rewardExp, 0, 0, 0);
        form.AddFieldWithChecksum(Const.BOX_INDEX, boxOrder);
        form.AddFieldWithChecksum("current_map_index", DataMap.CurrentMap.index);
        form.AddFieldWithChecksum("current_stage_index", DataMap.CurrentMap.CurrentStageIndex);
        form.AddFieldWithChecksum("challenge_map_index", DataMap.ChallengeableMapIndex);
        form.AddFieldWithChecksum("challenge_stages", DataMap.SaveChallengeableMapStages());
        form.AddFieldWithChecksum("challenge_best_level", DataChallenge.BestLevel);
        AddBox(form);
        Post(Const.URL_STAGE_SAVE, form, (result, text) =>
        {
            if (onSaved != null) onSaved();
        });
    }

    /// <summary>
    /// cash is the diamond cost. The callers apply none of the amounts; the reply's balances do.
    /// </summary>
    public void SaveObtainMaskAndBox(long rewardGold = 0, int rewardToken = 0, int rewardCash = 0, BigInteger rewardExp = null, long needCoin = 0, int needTrollToken = 0, int cash = 0)
    {
        NETForm form = MemberForm();
        AddAmounts(form, rewardGold, rewardToken, rewardCash, rewardExp, needCoin, needTrollToken, cash);
        AddMask(form);
        AddBox(form);
        Post(Const.URL_MASK_SAVE, form, null);
    }

    public void SaveObtainGloveAndBox(long rewardCoin, int rewardToken, int rewardCash, BigInteger rewardExp, long needCoin, int needToken, int needCash)
    {
        NETForm form = MemberForm();
        AddAmounts(form, rewardCoin, rewardToken, rewardCash, rewardExp, needCoin, needToken, needCash);
        AddGlove(form);
        AddBox(form);
        Post(Const.URL_GLOVE_SAVE, form, null);
    }

    public void SaveObtainCapeAndBox(long rewardCoin, int rewardToken, int rewardCash, BigInteger rewardExp, long needCoin, int needToken, int needCash)
    {
        NETForm form = MemberForm();
        AddAmounts(form, rewardCoin, rewardToken, rewardCash, rewardExp, needCoin, needToken, needCash);
        AddCape(form);
        AddBox(form);
        Post(Const.URL_CAPE_SAVE, form, null);
    }

    public void SaveObtainPet(long rewardCoin, int rewardToken, int rewardCash, BigInteger rewardExp, long needCoin, int needToken, int needCash)
    {
        NETForm form = MemberForm();
        AddAmounts(form, rewardCoin, rewardToken, rewardCash, rewardExp, needCoin, needToken, needCash);
        AddPet(form);
        Post(Const.URL_PET_SAVE, form, null);
    }

    public void SaveObtainRune(long rewardCoin, int rewardToken, int rewardCash, BigInteger rewardExp, long needCoin, int needToken, int needCash)
    {
        NETForm form = MemberForm();
        AddAmounts(form, rewardCoin, rewardToken, rewardCash, rewardExp, needCoin, needToken, needCash);
        AddRune(form);
        Post(Const.URL_RUNE_SAVE, form, null);
    }

    /// <summary>
    /// The box's rewards (shown by ObtainMaskManager.Open) and its price are applied by the server;
    /// the reveal plays once it has saved.
    /// </summary>
    public void BoxOpen(DataObtainBox box)
    {
        NETForm form = MemberForm();
        AddAmounts(form, box.RewardCoin, box.RewardToken, box.RewardCash, box.RewardExp, 0, 0, box.PriceForCash);
        form.AddFieldWithChecksum(Const.BOX_INDEX, box.order);
        form.AddFieldWithChecksum("box_id", box.index);
        AddAllObtain(form);
        Post(Const.URL_BOX_OPEN, form, (result, text) =>
        {
            ObtainMaskManager.Instance.OpenCallback();
        }, () =>
        {
            ObtainMaskManager.Instance.loadingPanel.SetActive(false);
        });
    }

    /// <summary>
    /// A package's and a box's rewards together; packageId -1 is a box alone.
    /// </summary>
    NETForm RewardForm(int packageId, DataObtainBox box)
    {
        DataPackage package = DataPackage.GetAt(packageId);
        long coin = package == null ? 0 : package.rewardCoin;
        int token = package == null ? 0 : package.rewardToken;
        int cash = package == null ? 0 : package.rewardCash;
        BigInteger exp = BigInteger.zero;
        if (box != null)
        {
            coin += box.RewardCoin;
            token += box.RewardToken;
            cash += box.RewardCash;
            exp = box.RewardExp;
        }

        NETForm form = MemberForm();
        AddAmounts(form, coin, token, cash, exp, 0, 0, 0);
        form.AddFieldWithChecksum("packageId", packageId);
        if (package != null)
        {
            form.AddFieldWithChecksum("startAtId", package.startAtId);
            form.AddFieldWithChecksum("seconds", package.seconds);
            form.AddFieldWithChecksum("price", package.price);
        }
        AddAllObtain(form);
        return form;
    }

    public void StartSaveMailReward(int packageId, DataObtainBox box)
    {
        Post(Const.URL_MAIL_REWARD, RewardForm(packageId, box), (result, text) =>
        {
            if (box != null) ObtainMaskManager.Instance.OpenCallback();
        }, () =>
        {
            if (box != null) ObtainMaskManager.Instance.loadingPanel.SetActive(false);
        });
    }

    /// <summary>
    /// Saves a verified purchase: rewards, the package's timer and the purchase totals.
    /// </summary>
    public void StartSaveBuyInApp(int packageId, DataObtainBox box)
    {
        Post(Const.URL_BILLING_BUY, RewardForm(packageId, box), (result, text) =>
        {
            DataPackage package = DataPackage.GetAt(packageId);
            if (package != null && result.ContainsKey("package_buy_at_" + package.startAtId))
            {
                DataPackage.SetRemainPackageSeconds(package.startAtId, int.Parse(result["package_buy_at_" + package.startAtId].ToString()));
            }
            GoogleAdsManager.buyCash = int.Parse(result["buy_cash"].ToString());
            QuestDataManager.Instance.buyMoney = int.Parse(result["buy_money"].ToString());
            GameManager.Instance.purchaseLoadingPanelObj.SetActive(false);
            if (box != null) ObtainMaskManager.Instance.OpenCallback();
        }, () =>
        {
            GameManager.Instance.purchaseLoadingPanelObj.SetActive(false);
            if (box != null) ObtainMaskManager.Instance.loadingPanel.SetActive(false);
        });
    }

    public void DeckSave()
    {
        NETForm form = MemberForm();
        form.AddFieldWithChecksum(Const.DECK_INDEX, DeckManager.deckIndex);
        Post(Const.URL_DECK_SAVE, form, null);
    }

    /// <summary>
    /// The next deck slot, paid with tokens or diamonds.
    /// </summary>
    public void DeckBuy(int needToken, int needDia)
    {
        NETForm form = MemberForm();
        form.AddFieldWithChecksum(Const.NEED_TOKEN, needToken);
        form.AddFieldWithChecksum(Const.NEED_CASH, needDia);
        Post(Const.URL_DECK_BUY, form, (result, text) =>
        {
            DeckManager.maxDeckIndex = int.Parse(result["max_deck_index"].ToString());
        });
    }
    #endregion

    #region 클랜
    /// <summary>
    /// Sends the chat cursor, so only newer chat lines come back.
    /// </summary>
    public void LoadClan()
    {
        NETForm form = MemberForm();
        form.AddFieldWithChecksum("prev_chat_id", ClanManager.Instance.prevChatId);
        Post(Const.URL_CLAN_GET, form, (result, text) =>
        {
            // The 5 s poll may answer after the menu scene has gone.
            if (ClanManager.Instance != null)
            {
                ClanManager.Instance.LoadCallback(JsonUtility.FromJson<JsonClan>(text));
            }
        });
    }

    public void FindClan()
    {
        Post(Const.URL_CLAN_JOIN_LIST, MemberForm(), (result, text) =>
        {
            if (ClanManager.Instance != null)
            {
                ClanManager.Instance.FindOpenCallback(JsonUtility.FromJson<JsonClanList>(text));
            }
        });
    }

    public void ClanJoin(int clanId, bool flag)
    {
        NETForm form = MemberForm();
        form.AddFieldWithChecksum("clan_id", clanId);
        form.AddFieldWithChecksum("flag", flag);
        Post(Const.URL_CLAN_JOIN, form, (result, text) =>
        {
            ClanManager.clanId = clanId;
            ClanManager.clanPosition = 0;
            ClanManager.Instance.JoinCallback();
        });
    }

    /// <summary>
    /// token and dia are the player's own founding cost; the founder becomes the leader.
    /// </summary>
    public void ClanFound(string name, string message, int minLevel, int token, int dia)
    {
        NETForm form = MemberForm();
        form.AddFieldWithChecksum("name", name);
        form.AddFieldWithChecksum("message", message);
        form.AddFieldWithChecksum("min_level", minLevel);
        form.AddFieldWithChecksum(Const.NEED_TOKEN, token);
        form.AddFieldWithChecksum(Const.NEED_CASH, dia);
        Post(Const.URL_CLAN_FOUND, form, (result, text) =>
        {
            ClanManager.clanId = int.Parse(result["clan_id"].ToString());
            ClanManager.clanPosition = 10;
            ClanManager.Instance.FoundClose();
            ClanManager.Instance.Load(0);
        });
    }

    public void ClanSetting(string message, int minLevel, bool flag)
    {
        NETForm form = MemberForm();
        form.AddFieldWithChecksum("message", message);
        form.AddFieldWithChecksum("min_level", minLevel);
        form.AddFieldWithChecksum("flag", flag);
        Post(Const.URL_CLAN_SETTING, form, (result, text) =>
        {
            ClanManager.Instance.SettingClose();
            ClanManager.Instance.Load(0);
        });
    }

    /// <summary>
    /// dia comes out of the clan's pool; the new mark is drawn from the marks the game has.
    /// </summary>
    public void ClanMarkChange(int dia)
    {
        NETForm form = MemberForm();
        form.AddFieldWithChecksum(Const.NEED_CASH, dia);
        form.AddFieldWithChecksum("mark_index", UnityEngine.Random.Range(0, GameManager.Instance.clanMarkSprites.Length));
        Post(Const.URL_CLAN_MARK_CHANGE, form, (result, text) =>
        {
            ClanManager.Instance.Load(0);
        });
    }

    public void ClanExpand()
    {
        Post(Const.URL_CLAN_EXPAND, MemberForm(), (result, text) =>
        {
            ClanManager.Instance.Load(0);
        });
    }

    public void ClanFire(int mbNo)
    {
        NETForm form = MemberForm();
        form.AddFieldWithChecksum("target_mb_no", mbNo);
        Post(Const.URL_CLAN_FIRE, form, (result, text) =>
        {
            ClanManager.Instance.fireCanvas.enabled = false;
            ClanManager.Instance.Load(0);
        });
    }

    public void ClanExit()
    {
        Post(Const.URL_CLAN_EXIT, MemberForm(), (result, text) =>
        {
            ClanManager.Instance.NoClanUpdate();
        });
    }

    /// <summary>
    /// dia goes from the player's diamonds into the clan's pool.
    /// </summary>
    public void ClanDonate(int dia)
    {
        NETForm form = MemberForm();
        form.AddFieldWithChecksum(Const.NEED_CASH, dia);
        Post(Const.URL_CLAN_DONATE, form, (result, text) =>
        {
            ClanManager.Instance.Load(0);
        });
    }

    /// <summary>
    /// Paid from the clan's pool; the buyer opens a rune box, saved like a mail reward.
    /// </summary>
    public void ClanBuyRune(int price)
    {
        NETForm form = MemberForm();
        form.AddFieldWithChecksum(Const.NEED_CASH, price);
        Post(Const.URL_CLAN_BUY_RUNE, form, (result, text) =>
        {
            DataObtainBox box = DataObtainBox.AddByFree(RUNE_BOX_ID, -1);
            ObtainMaskManager.Instance.Open(box, true);
            StartSaveMailReward(-1, box);
            ClanManager.Instance.Load(0);
        });
    }

    /// <summary>
    /// damage -1 is a plain chat line.
    /// </summary>
    public void ClanChatSubmit(string message, BigInteger damage)
    {
        NETForm form = MemberForm();
        form.AddFieldWithChecksum("message", message);
        form.AddFieldWithChecksum("damage", damage.ToString());
        Post(Const.URL_CLAN_CHAT_SUBMIT, form, (result, text) =>
        {
            ClanManager.Instance.Load(0);
        });
    }

    public void CheckInvite(int mbNo)
    {
        NETForm form = MemberForm();
        form.AddFieldWithChecksum("target_mb_no", mbNo);
        Post(Const.URL_CLAN_INVITE, form, (result, text) =>
        {
            ClanManager.Instance.InviteCallback(mbNo);
        });
    }

    /// <summary>
    /// Free once the raid cooldown is over, else the server takes my_need_dia_raid; then the raid
    /// scene opens.
    /// </summary>
    public void ClanRaidStart()
    {
        Post(Const.URL_CLAN_RAID_START, MemberForm(), (result, text) =>
        {
            SceneManager.LoadScene(CLAN_RAID_SCENE);
        });
    }

    public void ClanRaidEnd(BigInteger totalDamage)
    {
        NETForm form = MemberForm();
        form.AddFieldWithChecksum("damage", totalDamage.ToString());
        Post(Const.URL_CLAN_RAID_END, form, null);
    }
    #endregion
}
