/// <summary>
/// Clear once the player belongs to a clan.
/// </summary>
public class ClanRegisterQuest : PlayTypeQuest
{
    protected override bool IsDone()
    {
        return ClanManager.clanId != -1;
    }
}
