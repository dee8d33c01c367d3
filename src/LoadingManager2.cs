/*
 * Runs the startup load: twenty data tables are fetched from the content server one at a time,
 * then the player's account is fetched from the game server, then the NewMenu scene is loaded.
 * JsonMember is the shape of the account reply, filled by JsonUtility. LoadServerData copies its
 * fields into GameManager and the static data and manager classes. A 204 reply creates a new
 * account and then asks for the account again. StartLoading starts the chain, and loadingText,
 * versionText and getDiaCanvas must be assigned before it runs.
 */
using GarvaDex;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Globalization;
using UnityEngine.SceneManagement;
using ScottGarland; 

/// <summary>
/// Serializable so JsonUtility.FromJson can fill the public fields by name. A field missing from
/// the reply keeps the initializer below, such as 200 coins, 5 mask tokens and -1 for timers and
/// indices.
/// </summary>
[System.Serializable]
public class JsonMember
{
    /// <summary>
    /// Kept as a string and turned into a long by long.Parse in LoadServerData, which throws on
    /// text that is not an integer.
    /// </summary>
    public string coin = "200";
    public string score = "0";
    public int point = 0;
    public int maskToken = 5;
    public int cash = 0;
    public int buy_cash = 0;
    public int update_count = 0;
    /// <summary>
    /// Only compared with exp_string as a float. GameManager.Instance.Exp is built from exp_string.
    /// </summary>
    public string exp = "0";
    public string exp_string = "0";
    public int challenge_best_level = 0;
    public int challenge_map_index = 0;
    public int current_stage_index = 0;
    public int current_map_index = 0;
    public int point_damage_level = 0;
    public int point_cri_damage_level = 0;
    public int point_cri_rate_level = 0;
    public int point_coin_plus_level = 0;
    public int point_attack_speed_level = 0;
    public int mb_no = 0;
    public int ban_code = 0;
    public int hotRewardCash = 0;
    public int sns_share_count = 0;
    public int ads_today_show_count = 0;
    public int rankIndex;
    public int level;

    public string challenge_stages = string.Empty;

    public string obtain_box_data = string.Empty;

    public string obtain_mask_data = string.Empty;
    /// <summary>
    /// Each group of three used indices here and below, for masks, gloves, capes and pets, is
    /// passed to its loader as one array in the order 1, 2, 3.
    /// </summary>
    public int obtain_mask_used_index = -1;
    public int obtain_mask_used_index2 = -1;
    public int obtain_mask_used_index3 = -1;

    public string obtain_glove_data = string.Empty;
    public int obtain_glove_used_index = -1;
    public int obtain_glove_used_index2 = -1;
    public int obtain_glove_used_index3 = -1;

    public string obtain_cape_data = string.Empty;
    public int obtain_cape_used_index = -1;
    public int obtain_cape_used_index2 = -1;
    public int obtain_cape_used_index3 = -1;

    public string obtain_pet_data = string.Empty;
    public int pet_used_index = -1;
    public int pet_used_index2 = -1;
    public int pet_used_index3 = -1;

    public int used_deck_index = 0;
    public int max_deck_index = 0;

    public string skill_level_array = string.Empty;
    public string skill_rating_array = string.Empty;
    public int skill_unlock_level = 1;

    public string skill_used_array = string.Empty;
    public string skill_used_array2 = string.Empty;
    public string skill_used_array3 = string.Empty;

    public int buy_money = 0;

    public string error_msg = string.Empty;
    public string message = string.Empty;
    public string token = string.Empty;

    public int challenge_rank = -1;
    public int story_rank = -1;
    public int member_count = 100;

    public string hot_time = string.Empty;

    /// <summary>
    /// Passed to DataPackage.SetRemainPackageSeconds under ids 1 to 6, while the box_start_at
    /// fields use slots 0 to 4.
    /// </summary>
    public int package_buy_at_1 = -1;
    public int package_buy_at_2 = -1;
    public int package_buy_at_3 = -1;
    public int package_buy_at_4 = -1;
    public int package_buy_at_5 = -1;
    public int package_buy_at_6 = -1;
    public int box_start_at_0 = -1;
    public int box_start_at_1 = -1;
    public int box_start_at_2 = -1;
    public int box_start_at_3 = -1;
    public int box_start_at_4 = -1;

    public string nickname = string.Empty;
    public int show_ads_date = -1;
    public int boost_ads_show_time = -1;

    public string current_time = string.Empty;

    public string obtain_rune_data = string.Empty;

    //클랜
    public int clan_id = -1;
    public int clan_position = -1;
    public int clanMarkIndex = -1;
    public string clanName = string.Empty;
    //일일 퀘스트 단계
    public int quest_level0 = 1;
    /// <summary>
    /// All five daily quest levels default to 1 and go to QuestDataManager.LoadLevelIndexToDic
    /// together.
    /// </summary>
    public int quest_level1 = 1;
    public int quest_level2 = 1;
    public int quest_level3 = 1;
    public int quest_level4 = 1;
}

public class LoadingManager2 : MonoBehaviour
{
    /// <summary>
    /// Names of the form field sent in IeGetMember and of the reply key it reads.
    /// </summary>
    private const string CLIENT_VERSION = "clientVersion";
    private const string RESULT_CODE = "resultCode";
    private const string UPDATE_TYPE = "updateType";
    private const string UPDATE_TYPE_FORCE = "FORCE_UPDATE";
    private const string UPDATE_TYPE_NEED = "NEED_UPDATE";
    private const string UPDATE_TYPE_NONE = "NONE_UPDATE";
    private const string ERROR = "error";

    public Text loadingText;
    public Text versionText;
    public GetDiaCanvas getDiaCanvas;

    /// <summary>
    /// Joins the fixed content base, a relative path and ".data". For example, "map/" plus the
    /// Korean language name gives a path ending in map/Korean.data.
    /// </summary>
    private string URL_DATA(string url)
    {
        return string.Format("{0}{1}.data", "https://cdn.example/ver18/", url);
    }

    /// <summary>
    /// The same as URL_DATA but with ".json". Only the rune table in case 13 uses it.
    /// </summary>
    private string URL_JSON(string url)
    {
        return string.Format("{0}{1}.json", "https://cdn.example/ver18/", url);
    }

    /// <summary>
    /// Shows "Ver" followed by the app version, then runs the whole load as a coroutine, so this
    /// object must be active.
    /// </summary>
    public void StartLoading()
    {
        versionText.text = "Ver" + Application.version;
        StartCoroutine(IeLoading());
    }

    /// <summary>
    /// Runs data cases 0 to 19 in order, and each waits until the one before has finished. The
    /// member load comes only after every table case has run, so LoadServerData writes into classes
    /// that have already been given their tables.
    /// </summary>
    IEnumerator IeLoading()
    {
        int loadingCaseCount = 20;
        for(int i = 0; i < loadingCaseCount; i++)
        {
            yield return StartCoroutine(IeDataLoad(i));
        }
        yield return StartCoroutine(IeGetMember());

        // Waits one frame before the crypto setup and the scene change.
        yield return null;

        // LoadServerData has set GameManager.isCryptoInit to false, and this call comes after it.
        GameManager.Instance.InitUserCryptoStr();

        // Clears the loading flag before NewMenu is loaded.
        GameManager.Instance.isLoading = false;
        SceneManager.LoadScene("NewMenu");
    }

    IEnumerator IeGetMember()
    {
        // The client version is added as a checksummed field and the checksum is closed with
        // AddChecksum, after all fields have been added.
        NETForm form = new NETForm();
        form.AddFieldWithChecksum(CLIENT_VERSION, Application.version);
        form.AddChecksum();
        
        // Passing a form makes WWW send a POST. The coroutine resumes once the reply has arrived.
        var www = new WWW(Const.URL_BASE + "user/load.php", form);
        yield return www;

        // A reply that is not a JSON object goes to the error scene, as one without a code does.
        var resultData = MiniJson.Deserialize(www.text) as System.Collections.Generic.Dictionary<string, object>;
        if(resultData != null && resultData.ContainsKey(RESULT_CODE))
        {
            // On code 200 the whole raw reply text is parsed a second time, as JsonMember, by
            // LoadServerData.
            if (resultData[RESULT_CODE].ToString().Equals("200"))
            {
                LoadServerData(www.text);
            }
            else if (resultData[RESULT_CODE].ToString().Equals("204"))
            {
                // Code 204 creates an account and then calls this method again. The cycle repeats
                // for as long as the server keeps answering 204.
                yield return StartCoroutine(IeJoinMember());
                yield return StartCoroutine(IeGetMember());
            }
            else
            {
                // Any other code opens the NetworkingError scene and logs the raw reply.
                SceneManager.LoadScene("NetworkingError");
                Debug.LogError(www.text); 
            }
        }
        else
        {
            SceneManager.LoadScene("NetworkingError");
            Debug.LogError(www.text);
        }
    }

	IEnumerator IeJoinMember()
	{
        // Every locally stored preference is wiped before a new account is created.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

		NETForm form = new NETForm();
		form.AddChecksum();
		
		// The join reply is not read here. The IeGetMember call that follows is what learns
		// whether the account now exists.
		var www = new WWW(Const.URL_BASE + "user/join.php", form);
		yield return www;
	}

    /// <summary>
    /// Each case downloads one table, or two in case 9. An empty body or GameManager.isOffline
    /// reports a network error and ends this coroutine. Otherwise the text goes to the table's
    /// loader and the progress label gets a fixed percentage. A type outside 0 to 19 matches no
    /// case and does nothing.
    /// </summary>
    IEnumerator IeDataLoad(int type)
    {
        WWW www = null;
        switch (type)
        {
            case 0:
                www = new WWW(URL_DATA("map/" + LocalizeManager.instance.currentLanguage.ToString()));
                yield return www;
                // The offline flag is checked only after the download has finished, so an offline
                // start still waits for each request.
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    string mapData = www.text;
                    DataMap.Load(mapData);
                    loadingText.text = "20%";
                }

                break;
            case 1:
                www = new WWW(URL_DATA("skill/" + LocalizeManager.instance.currentLanguage.ToString()));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    string skillData = www.text;
                    DataSkill.Load(skillData);
                    loadingText.text = "24%";
                }
                break;
            case 2:
                // The mask table file name carries a "_2" suffix after the language name.
                www = new WWW(URL_DATA("mask/" + LocalizeManager.instance.currentLanguage.ToString() + "_2"));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    string maskData = www.text;
                    DataMask.Load(maskData);
                    loadingText.text = "27%";
                }
                break;
            case 3:
                www = new WWW(URL_DATA("pet/" + LocalizeManager.instance.currentLanguage.ToString()));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    string petData = www.text;
                    DataPet.Load(petData);
                    loadingText.text = "33%";
                }
                break;
            case 4:
                www = new WWW(URL_DATA("point/CoinPlus"));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    string coinPlusData = www.text;
                    DataPoint.LoadCoinPlus(coinPlusData);
                    loadingText.text = "35%";
                }
                break;
            case 5:
                www = new WWW(URL_DATA("point/CriDamage"));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    string criDamageData = www.text;
                    DataPoint.LoadCriDamage(criDamageData);
                    loadingText.text = "42%";
                }
                break;
            case 6:
                www = new WWW(URL_DATA("point/CriRate"));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    string criRateData = www.text;
                    DataPoint.LoadCriRate(criRateData);
                    loadingText.text = "45%";
                }
                break;
            case 7:
                www = new WWW(URL_DATA("point/AttackSpeed"));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    string attackSpeedData = www.text;
                    DataPoint.LoadAttackSpeed(attackSpeedData);
                    loadingText.text = "50%";
                }
                break;
            case 8:
                www = new WWW(URL_DATA("point/Damage"));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    string damageData = www.text;
                    DataPoint.LoadDamage(damageData);
                    loadingText.text = "57%";
                }
                break;
            case 9:
                www = new WWW(URL_DATA("box/" + LocalizeManager.instance.currentLanguage.ToString()));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    string boxData = www.text;
                    DataBox.Load(boxData);
                    loadingText.text = "59%";
                }

                // Case 9 loads the package table right after the box table. A failure on either
                // one ends the case.
                www = new WWW(URL_DATA("package/" + LocalizeManager.instance.currentLanguage.ToString()));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    string packageData = www.text;
                    DataPackage.Load(packageData);
                    loadingText.text = "60%";
                }
                break;
            case 10:
                www = new WWW(URL_DATA("box/DataObtainBox"));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    string DataObtainBoxData = www.text;
                    DataBox.LoadCoinAndExpArray(DataObtainBoxData);
                    loadingText.text = "61%";
                }
                break;
            case 11:
                www = new WWW(URL_DATA("exp/DataExp"));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    string dataExpData = www.text;
                    GameManager.Instance.LoadExp(dataExpData);
                    loadingText.text = "62%";
                }
                break;
            case 12:
                www = new WWW(URL_DATA("challenge/all"));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    string gameData = www.text;
                    DataChallenge.Load(gameData);
                    loadingText.text = "66%";
                }
                break;
            case 13:
                // Rune data is the only table fetched as .json, with a "_4" suffix after the
                // language name.
                www = new WWW(URL_JSON("rune/" + LocalizeManager.instance.currentLanguage.ToString() + "_4"));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    string runeData = www.text;
                    RuneManager.LoadData(runeData);
                    loadingText.text = "72%";
                }
                break;
            case 14:
                www = new WWW(URL_DATA("tip/" + LocalizeManager.instance.currentLanguage.ToString()));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    string tipData = www.text;
                    GameManager.Instance.Load_Tip(tipData);
                    loadingText.text = "76%";
                }
                break;
            case 15:
                www = new WWW(URL_DATA("quest/QuestData"));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    string gameData = www.text;
                    // The parse result is stored but this case goes on whatever it is.
                    bool parseResult = QuestDataManager.Instance.TryParseQuestData(gameData);
                    loadingText.text = "78%";
                    PlayTypeQuestDataManager.Instance.StartPlayTypeQuest();
                    // Blocks the loading chain, with no time limit, until PlayTypeQuestDataManager
                    // reports IsAllLoad after StartPlayTypeQuest.
                    yield return new WaitUntil(() =>
                    {
                        return PlayTypeQuestDataManager.Instance.IsAllLoad;
                    });
                    loadingText.text = "80%";
                }
                break;
            case 16:
                www = new WWW(URL_DATA("glove/" + LocalizeManager.instance.currentLanguage.ToString()));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    string gameData = www.text;
                    DataGlove.Load(gameData);
                    loadingText.text = "81%";
                }
                break;
            case 17:
                www = new WWW(URL_DATA("cape/" + LocalizeManager.instance.currentLanguage.ToString()));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    DataCape.Load(www.text);
                    loadingText.text = "82%";
                }
                break;
            case 18:
                www = new WWW(URL_DATA("expHotTime/" + LocalizeManager.instance.currentLanguage.ToString()));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    DataEventExpHotTime.Load(www.text);
                    loadingText.text = "83%";
                }
                break;
            case 19:
                www = new WWW(URL_DATA("box/ItemRate"));
                yield return www;
                if (string.Empty.Equals(www.text) || GameManager.Instance.isOffline)
                {
                    NetworkingManager.Instance.NetworkError();
                    yield break;
                }
                else
                {
                    string gameData = www.text;
                    ItemRateFromBox.Load(gameData);
                    loadingText.text = "84%";
                }
                break;
        }
    }

    /// <summary>
    /// Applies an account reply to game state. It returns true only when the text is non-empty,
    /// error_msg is empty and ban_code is 0. Empty text or an error message calls NetworkError and
    /// returns false.
    /// </summary>
    public bool LoadServerData(string text)
    {
        if (!text.Equals(string.Empty))
        {
            JsonMember json = JsonUtility.FromJson<JsonMember>(text);

            if (json.error_msg == string.Empty)
            {
                // Marks the crypto values as not yet set up before the account values are written.
                // IeLoading calls InitUserCryptoStr afterwards.
                GameManager.isCryptoInit = false; //아직 초기화 전
                GameManager.Instance.nickname = json.nickname;
                GameManager.Instance.Token = json.token;
                GameManager.Instance.MemberNo = json.mb_no;
                GameManager.Instance.update_count = json.update_count;//gameClient 업데이트 횟수
                GameManager.Instance.Coin = long.Parse(json.coin);
                GameManager.Instance.Cash = json.cash;
                GameManager.Instance.TrollToken = json.maskToken;

                string exp = string.Empty;
                exp = json.exp_string;
                // An empty exp_string is treated as zero experience.
                if(exp.Equals(string.Empty))
                {
                    exp = "0";
                }

                // If the float exp is larger than exp_string, the server is told through
                // PostOldUserNeedExpFloat. For example, exp "1500.5" against exp_string "1200"
                // posts, while "1200" against "1200" does not. A parse failure of either value
                // skips the check.
                try
                {
                    float expFloat = float.Parse(json.exp, CultureInfo.InvariantCulture);

                    if(expFloat > float.Parse(exp, CultureInfo.InvariantCulture))
                    {
                        NetworkingManager.Instance.PostOldUserNeedExpFloat();
                    }
                }
                catch(System.Exception)
                {

                }

                // Experience is kept as a BigInteger built from the string, so it can go past
                // float range.
                GameManager.Instance.Exp = new ScottGarland.BigInteger(exp);

                GoogleAdsManager.buyCash = json.buy_cash;

                GameManager.Instance.ChallengeRank = json.challenge_rank;
                GameManager.Instance.StoryRank = json.story_rank;
                GameManager.Instance.TotalUserNum = json.member_count;
                DeckManager.deckIndex = json.used_deck_index;
                DeckManager.maxDeckIndex = json.max_deck_index;

                //데이터 로드
                DataChallenge.BestLevel = json.challenge_best_level;

                DataSkill.UnlockLevel = json.skill_unlock_level;
                DataSkill.LoadLevel(json.skill_level_array);

                // The three used-skill strings are passed together as one array in the order 1, 2,
                // 3.
                DataSkill.LoadUsedData(new string[] { json.skill_used_array, json.skill_used_array2, json.skill_used_array3 });

                DataSkill.LoadReinForceSkillData(json.skill_rating_array);

                DataPoint.AttackSpeedLevel = json.point_attack_speed_level;
                DataPoint.CoinPlusLevel = json.point_coin_plus_level;
                DataPoint.DamageLevel = json.point_damage_level;
                DataPoint.CriDamageLevel = json.point_cri_damage_level;
                DataPoint.CriRateLevel = json.point_cri_rate_level;

                // The current map must be selected first, because the next line writes its stage
                // index through DataMap.CurrentMap.
                DataMap.SetCurrentMap(json.current_map_index);

                DataMap.CurrentMap.CurrentStageIndex = json.current_stage_index;
                DataMap.ChallengeableMapIndex = json.challenge_map_index;
                DataMap.LoadChallengeableMapStages(json.challenge_stages);

                ClanManager.clanId = json.clan_id;
                ClanManager.clanPosition = json.clan_position;

                RuneManager.LoadObtainData(json.obtain_rune_data);

                QuestDataManager.Instance.LoadLevelIndexToDic(json.quest_level0, json.quest_level1, json.quest_level2, json.quest_level3, json.quest_level4);
                QuestDataManager.Instance.buyMoney = json.buy_money;

                DataObtainMask.Load(json.obtain_mask_data, new int[] { json.obtain_mask_used_index, json.obtain_mask_used_index2, json.obtain_mask_used_index3 });

                DataObtainGlove.Load(json.obtain_glove_data, new int[] { json.obtain_glove_used_index, json.obtain_glove_used_index2, json.obtain_glove_used_index3 });

                DataObtainCape.Load(json.obtain_cape_data, new int[] { json.obtain_cape_used_index, json.obtain_cape_used_index2, json.obtain_cape_used_index3 });

                DataObtainPet.Load(json.obtain_pet_data, new int[] { json.pet_used_index, json.pet_used_index2, json.pet_used_index3 });
                // Runs after all four owned-item loaders have set their used indices.
                GameManager.Instance.UiUpdateMask();

                // Package timers use ids 1 to 6, so id n takes package_buy_at_n.
                DataPackage.SetRemainPackageSeconds(1, json.package_buy_at_1);

                DataPackage.SetRemainPackageSeconds(2, json.package_buy_at_2);

                DataPackage.SetRemainPackageSeconds(3, json.package_buy_at_3);

                DataPackage.SetRemainPackageSeconds(4, json.package_buy_at_4);

                DataPackage.SetRemainPackageSeconds(5, json.package_buy_at_5);

                DataPackage.SetRemainPackageSeconds(6, json.package_buy_at_6);



                UnityAdsController.remainSecondsRewardDia = json.show_ads_date;
                UnityAdsController.remainSecondsBoost = json.boost_ads_show_time;
                UnityAdsController.showCount = json.ads_today_show_count;

                // Starts the time checks only after the package and ad timers above have been set.
                TimeCheckManager.Instance.timeCheckStart = true;

                DataObtainBox.LoadMember(json.obtain_box_data);

                // Box slots run from 0 to 4, so slot n takes box_start_at_n.
                DataObtainBox.SetBoxRemainSecond(0, json.box_start_at_0);

                DataObtainBox.SetBoxRemainSecond(1, json.box_start_at_1);

                DataObtainBox.SetBoxRemainSecond(2, json.box_start_at_2);

                DataObtainBox.SetBoxRemainSecond(3, json.box_start_at_3);

                DataObtainBox.SetBoxRemainSecond(4, json.box_start_at_4);


                //유저 전달 메시지
                if(!json.message.Equals(string.Empty))
                {
                    GameManager.Instance.Alert(json.message);
                }

                GameManager.Instance.ban_code = json.ban_code;

                GameManager.Instance.lastHotTimeStr = json.hot_time;

                GameManager.Instance.snsSharedCount = json.sns_share_count;

                // Runs after snsSharedCount has been set above.
                getDiaCanvas.ToggleSns();

                //우편함이 있을 가능성이 존재하는지 개수 체크
                MailManager.Instance.GetMailList();

                // Every value above has already been applied when the ban is checked. A nonzero
                // code below 4, negatives included, shows localized string 441. A code of 4 or
                // more opens the Ban scene. Both return false.
                if (json.ban_code != 0)
                {
                    if (json.ban_code < 4)
                    {
                        GameManager.Instance.Alert(LocalizeManager.instance.GetString(441));
                    }
                    else
                    {
                        SceneManager.LoadScene("Ban");
                    }

                    return false;
                }
                else
                {
                    // The hot-time cash reward alert, built from string 413 with the amount, is
                    // shown only to accounts that are not banned.
                    if(json.hotRewardCash != 0)
                    {
                        GameManager.Instance.Alert(string.Format(LocalizeManager.instance.GetString(413), json.hotRewardCash));
                    }
                }
            }
            else
            {
                NetworkingManager.Instance.NetworkError();
                return false;
            }

            return true;
        }
        else
        {
            NetworkingManager.Instance.NetworkError();
        }

        return false;
    }
}
