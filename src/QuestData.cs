/// <summary>
/// One quest row of the quest table.
/// </summary>
public class QuestData
{
    public readonly int questLevel;
    /// <summary>
    /// A PlayTypeQuest.DetailType value for play-type quests.
    /// </summary>
    public readonly int detailType;
    /// <summary>
    /// What the quest asks for, read by the quest kind (a scene or page name, a level, a count).
    /// </summary>
    public readonly string detailNeedStr;

    /// <summary>
    /// Columns are quest type, quest level, detail type and detail need.
    /// </summary>
    public QuestData(string[] row)
    {
        questLevel = int.Parse(row[1]);
        detailType = int.Parse(row[2]);
        detailNeedStr = row[3];
    }
}
