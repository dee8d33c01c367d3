using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Quest page of the menu scene. It lights alertMark while the current play-type quest is
/// clear.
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
}
