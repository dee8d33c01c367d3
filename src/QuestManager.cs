using System.Collections;
using System.Collections.Generic;
using GarvaDex;
using ScottGarland;
using UnityEngine;

/// <summary>
/// The Quest page of the menu scene. It lights alertMark while the current play-type quest is
/// clear, and when the page is opened it completes that quest on the server, takes the reward
/// balances from the reply and starts the next quest of the chain.
/// </summary>
public class QuestManager : MonoBehaviour
{
    private static QuestManager instance;
    public static QuestManager Instance { get { return instance; } }

    /// <summary>
    /// Set in Start; the play-type quests and the alert updater wait for it.
    /// </summary>
    public bool isStartDone = false;

    [SerializeField]
    private GameObject alertMark;

    /// <summary>
    /// Quest type of the play-type chain, as in PlayTypeQuestDataManager.
    /// </summary>
    const int playType = 2;
    bool isCompleting = false;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        ShowAlertOfQuest();
        isStartDone = true;
    }

    /// <summary>
    /// The quest the player is on, or null before the quests are built or after the last one is
    /// done; the stored level is the list position of the quest to do next.
    /// </summary>
    PlayTypeQuest CurrentPlayTypeQuest
    {
        get
        {
            PlayTypeQuestDataManager manager = PlayTypeQuestDataManager.Instance;
            if (manager == null || !manager.IsAllLoad)
                return null;
            if (QuestDataManager.Instance.LevelIndexByQuestTypeDic[playType] >= manager.playTypeQuestList.Count)
                return null;
            return manager.playTypeQuestList[manager.CurrentQuestIndex];
        }
    }

    public void ShowAlertOfQuest()
    {
        PlayTypeQuest quest = CurrentPlayTypeQuest;
        alertMark.SetActive(quest != null && quest.IsClear);
    }

    /// <summary>
    /// Sent by Page when the Quest page is shown.
    /// </summary>
    void OnSelectPage()
    {
        PlayTypeQuest quest = CurrentPlayTypeQuest;
        if (quest != null && quest.IsClear && !isCompleting)
        {
            StartCoroutine(IeComplete(quest));
        }
    }

    IEnumerator IeComplete(PlayTypeQuest quest)
    {
        isCompleting = true;

        NETForm form = new NETForm();
        form.AddFieldWithChecksum(Const.MB_NO, GameManager.Instance.MemberNo);
        form.AddFieldWithChecksum(Const.TOKEN, GameManager.Instance.Token);
        form.AddFieldWithChecksum(Const.QUEST_TYPE, playType);
        form.AddFieldWithChecksum(Const.QUEST_LEVEL, quest.index);
        form.AddChecksum();

        var www = new WWW(Const.URL_BASE + Const.URL_QUEST_COMPLETE, form);
        yield return www;
        isCompleting = false;

        var result = MiniJson.Deserialize(www.text) as Dictionary<string, object>;
        if (result == null || !result.ContainsKey(Const.RESULT_CODE))
        {
            NetworkingManager.Instance.NetworkError();
            yield break;
        }
        if (!result[Const.RESULT_CODE].ToString().Equals("200"))
        {
            if (result.ContainsKey(Const.ERROR))
            {
                GameManager.Instance.Alert(result[Const.ERROR].ToString());
            }
            yield break;
        }

        // The server adds the quest's reward and answers with the new balances.
        if (result.ContainsKey(Const.REMAIN_COIN))
            GameManager.Instance.Coin = long.Parse(result[Const.REMAIN_COIN].ToString());
        if (result.ContainsKey(Const.REMAIN_CASH))
            GameManager.Instance.Cash = int.Parse(result[Const.REMAIN_CASH].ToString());
        if (result.ContainsKey(Const.REMAIN_TROLLTOKEN))
            GameManager.Instance.TrollToken = int.Parse(result[Const.REMAIN_TROLLTOKEN].ToString());
        if (result.ContainsKey(Const.REMAIN_EXP))
            GameManager.Instance.Exp = new BigInteger(result[Const.REMAIN_EXP].ToString());

        QuestDataManager.Instance.LevelIndexByQuestTypeDic[playType]++;
        quest.gameObject.SetActive(false);
        if (CurrentPlayTypeQuest != null)
        {
            PlayTypeQuestDataManager.Instance.PlayCurrentIndexQuest();
        }
        ShowAlertOfQuest();
    }
}
