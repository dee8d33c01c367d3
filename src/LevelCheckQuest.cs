/// <summary>
/// Clear once the player's level reaches detailNeedStr.
/// </summary>
public class LevelCheckQuest : PlayTypeQuest
{
    protected override bool IsDone()
    {
        return GameManager.Instance.Level >= NeedNumber;
    }
}
