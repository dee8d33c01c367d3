using UnityEngine;

/// <summary>
/// Clear once the tutorial named by detailNeedStr has been shown, i.e. its PlayerPrefs flag (one of
/// the Const.TUTORIAL_* keys) is set to a non-zero value.
/// </summary>
public class TutorialQuest : PlayTypeQuest
{
    protected override bool IsDone()
    {
        return PlayerPrefs.GetInt(detailNeedStr, 0) != 0;
    }
}
