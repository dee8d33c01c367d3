/// <summary>
/// Clear once detailNeedStr ads have been watched today.
/// </summary>
public class AdsQuest : PlayTypeQuest
{
    protected override bool IsDone()
    {
        return UnityAdsController.showCount >= NeedNumber;
    }
}
