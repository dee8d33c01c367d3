/// <summary>
/// Clear after detailNeedStr seconds of play, counted on TimeCheckManager's clock from the start of
/// the quest.
/// </summary>
public class TimeCheckQuest : PlayTypeQuest
{
    int startSecond;

    protected override void OnStartQuest()
    {
        startSecond = TimeCheckManager.realtimeSinceStartup;
    }

    protected override bool IsDone()
    {
        return TimeCheckManager.realtimeSinceStartup - startSecond >= NeedNumber;
    }
}
