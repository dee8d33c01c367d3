/*
 * Builds and runs the chain of play-type quests, which are quest type 2. StartPlayTypeQuest first
 * runs Init, which moves this object under the GameManager and creates one inactive child per
 * quest entry. Each child gets the quest component that matches its detail type. The coroutine
 * then waits for the NewMenu scene and for QuestManager setup, and after that it activates and
 * starts the quest at the current index. That index is the player's progress for this type,
 * clamped into the quest list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayTypeQuestDataManager : MonoBehaviour {
    /// <summary>
    /// Key used both into QuestDic and into the progress dictionary.
    /// </summary>
    private int playType = 2;
    private string newMenuSceneName = "NewMenu";
    public bool IsAllLoad = false;
    public List<PlayTypeQuest> playTypeQuestList;
    public Dictionary<int,bool> dataByIndexDic = new Dictionary<int, bool>();
    public Dictionary<int, PlayTypeQuest> playTypeQuestDic = new Dictionary<int,PlayTypeQuest>();
    private QuestDataManager qdm;
    public int CurrentQuestIndex
    {
        get
        {
            // Clamps the stored progress into the list. With 10 quests, a stored 12 becomes 9 and
            // a stored -1 becomes 0.
            return Mathf.Clamp(qdm.LevelIndexByQuestTypeDic[playType], 0, QuestDataManager.QuestDic[playType].Count - 1);
        }
    }

    static private PlayTypeQuestDataManager instance;
    static public PlayTypeQuestDataManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        // A second instance destroys itself, so Instance always refers to the first.
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    public void StartPlayTypeQuest()
    {
        StartCoroutine(IeStartPlayTypeQuest());
    }
    void AlvolixLog(object obj)
    {
    }

    IEnumerator IeStartPlayTypeQuest()
    {
        // Init runs at once, before the waits, so the quest objects exist while the scene is still
        // loading.
        Init();
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name.Equals(newMenuSceneName));
        yield return new WaitUntil(() => QuestManager.Instance.isStartDone);
        PlayCurrentIndexQuest();
    }

    // 미션타입 퀘스트 생성
    void CreateQuestList()
    {
        // Each call builds a new list from the current quest data.
        playTypeQuestList = new List<PlayTypeQuest>();
        var questList = QuestDataManager.QuestDic[playType];

        for (int i = 0, n = questList.Count; i < n; i++)
        {
            playTypeQuestList.Add(CreateQuest(questList[i]));
        }
    }

    // 미션타입 퀘스트 생성
    PlayTypeQuest CreateQuest(QuestData questData)
    {
        GameObject questGameObject = new GameObject();
        questGameObject.transform.SetParent(transform);
        PlayTypeQuest returnQuest = null;
        var objName = string.Empty;

        var questIndex = questData.questLevel;
        // Each detail type in the data needs a case here, because returnQuest is used below
        // without a null check.
        switch (questData.detailType)
        {
            case (int)PlayTypeQuest.DetailType.Tutorial:
                objName = "Tutorial";
                returnQuest = questGameObject.AddComponent<TutorialQuest>();
                break;
            case (int)PlayTypeQuest.DetailType.GoToScene:
                objName = "GoToScene";
                returnQuest = questGameObject.AddComponent<GoToSceneQuest>();
                break;
            case (int)PlayTypeQuest.DetailType.TimeCheck:
                objName = "TimeCheck";
                returnQuest = questGameObject.AddComponent<TimeCheckQuest>();
                break;
            case (int)PlayTypeQuest.DetailType.Level:
                objName = "LevelCheck";
                returnQuest = questGameObject.AddComponent<LevelCheckQuest>();
                break;
            case (int)PlayTypeQuest.DetailType.AdsWatch:
                objName = "AdsWatch";
                returnQuest = questGameObject.AddComponent<AdsQuest>();
                break;
            case (int)PlayTypeQuest.DetailType.GoToPage:
                objName = "GoToPage";
                returnQuest = questGameObject.AddComponent<GoToPageQuest>();
                break;
            case (int)PlayTypeQuest.DetailType.GetMask:
                objName = "GetMask";
                returnQuest = questGameObject.AddComponent<GetMaskQuest>();
                break;

            case (int)PlayTypeQuest.DetailType.GetSkill:
                objName = "GetSkill";
                returnQuest = questGameObject.AddComponent<SkillQuest>();
                break;
            case (int)PlayTypeQuest.DetailType.Default:
                // The Default detail type is backed by CheckNumberQuest.
                objName = "UnknownQuest";
                returnQuest = questGameObject.AddComponent<CheckNumberQuest>();
                break;
            case (int)PlayTypeQuest.DetailType.ClanRaidLevel:
                objName = "ClanRaidLevel";
                returnQuest = questGameObject.AddComponent<ClanContributeLevelQuest>();
                break;
            case (int)PlayTypeQuest.DetailType.ClanRegister:
                objName = "ClanRegister";
                returnQuest = questGameObject.AddComponent<ClanRegisterQuest>();
                break;
            case (int)PlayTypeQuest.DetailType.BoxOpen:
                objName = "BoxOpen";
                returnQuest = questGameObject.AddComponent<BoxOpenQuest>();
                break;
            default:
                break;
        }
        returnQuest.SetIndex(questIndex);
        returnQuest.SetDetailNeedStr(questData.detailNeedStr);
        // For example, a Level quest with questLevel 3 is named "LevelCheckQuest_3".
        questGameObject.name = string.Format("{0}{1}_{2}", objName, "Quest",questIndex);
        // Quests stay inactive until OnPlayTypeQuestStartByIndex turns one on.
        questGameObject.SetActive(false);
        return returnQuest;
    }



    public void PlayCurrentIndexQuest() {
        OnPlayTypeQuestStartByIndex(CurrentQuestIndex);
    }

    public void OnPlayTypeQuestStartByIndex(int index)
    {
        // The quest object is activated before its start call, so its component is enabled when it
        // starts.
        playTypeQuestList[index].gameObject.SetActive(true);
        playTypeQuestList[index].StartPlayTypeQuest();
    }

    public void Init() {
        qdm = QuestDataManager.Instance;
        transform.SetParent(GameManager.Instance.gameObject.transform);
        var playTypeIndex = QuestDataManager.QuestDic[playType].Count;
        CreateQuestList();
        // Set only after the list is built, so the flag marks when the quests can be used.
        IsAllLoad = true;

    }

}
