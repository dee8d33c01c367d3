/// <summary>
/// Clear once the player owns detailNeedStr masks.
/// </summary>
public class GetMaskQuest : PlayTypeQuest
{
    protected override bool IsDone()
    {
        return DataObtainMask.Count >= NeedNumber;
    }
}
