/// <summary>
/// The quest made for a detailType without a kind of its own.
/// </summary>
public class CheckNumberQuest : PlayTypeQuest
{
    protected override bool IsDone()
    {
        throw new System.NotImplementedException();
    }
}
