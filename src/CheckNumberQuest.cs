/// <summary>
/// The quest made for a detailType without a kind of its own: the game holds no goal for it to
/// see met, so it stays open.
/// </summary>
public class CheckNumberQuest : PlayTypeQuest
{
    protected override bool IsDone()
    {
        return false;
    }
}
