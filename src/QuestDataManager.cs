using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Quest table grouped by quest type, plus the account's current quest index of each type. Loaded
/// in the loading scene and kept for the menu scene.
/// </summary>
public class QuestDataManager : MonoBehaviour
{
    private static QuestDataManager instance;
    public static QuestDataManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        // A second copy from a reloaded loading scene destroys itself.
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Quest type to its quests in table order; type 2 holds the play-type quests.
    /// </summary>
    public static Dictionary<int, List<QuestData>> QuestDic = new Dictionary<int, List<QuestData>>();

    /// <summary>
    /// Quest type to the list position of the current quest.
    /// </summary>
    public Dictionary<int, int> LevelIndexByQuestTypeDic = new Dictionary<int, int>();

    public int buyMoney;

    /// <summary>
    /// Rows are "questType\tquestLevel\tdetailType\tdetailNeedStr"; reading stops at the first
    /// empty row. False, with the table left as it was, when a row does not parse.
    /// </summary>
    public bool TryParseQuestData(string text)
    {
        Dictionary<int, List<QuestData>> dic = new Dictionary<int, List<QuestData>>();
        try
        {
            string[] row = text.Split('\n');
            for (int i = 0; i < row.Length; i++)
            {
                if (row[i].Equals(string.Empty)) break;
                string[] column = row[i].Split('\t');
                int questType = int.Parse(column[0]);
                if (!dic.ContainsKey(questType))
                {
                    dic.Add(questType, new List<QuestData>());
                }
                dic[questType].Add(new QuestData(column));
            }
        }
        catch (System.Exception)
        {
            return false;
        }

        QuestDic = dic;
        return true;
    }

    /// <summary>
    /// Quest levels of types 0 to 4 start at 1, so level 1 is list position 0.
    /// </summary>
    public void LoadLevelIndexToDic(int questLevel0, int questLevel1, int questLevel2, int questLevel3, int questLevel4)
    {
        int[] level = { questLevel0, questLevel1, questLevel2, questLevel3, questLevel4 };
        for (int i = 0; i < level.Length; i++)
        {
            LevelIndexByQuestTypeDic[i] = level[i] - 1;
        }
    }
}
