using UnityEngine;

/// <summary>
/// Clear once detailNeedStr boxes have been opened in all, as counted under
/// Const.SUM_OPEN_BOX_COUNT by ObtainMaskManager.Open.
/// </summary>
public class BoxOpenQuest : PlayTypeQuest
{
    protected override bool IsDone()
    {
        return PlayerPrefs.GetInt(Const.SUM_OPEN_BOX_COUNT, 0) >= NeedNumber;
    }
}
