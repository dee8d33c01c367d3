/// <summary>
/// Clear once the player's clan reaches contribution level detailNeedStr.
/// </summary>
public class ClanContributeLevelQuest : PlayTypeQuest
{
    protected override bool IsDone()
    {
        return ClanManager.clanId != -1 && ClanManager.clanContributeLevel >= NeedNumber;
    }
}
