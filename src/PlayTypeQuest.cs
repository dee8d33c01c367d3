using UnityEngine;

/// <summary>
/// One mission of the play-type quest chain. PlayTypeQuestDataManager adds one per quest row and
/// turns on only the current one; once started, the quest checks its condition every frame until
/// it holds, then stays clear until QuestManager hands out the reward and starts the next one.
/// </summary>
public abstract class PlayTypeQuest : MonoBehaviour
{
    /// <summary>
    /// The quest data's detailType column holds these values as numbers, 0 to 11 in this order.
    /// </summary>
    public enum DetailType
    {
        Tutorial,
        GoToScene,
        TimeCheck,
        Level,
        AdsWatch,
        GoToPage,
        GetMask,
        GetSkill,
        Default,
        ClanRaidLevel,
        ClanRegister,
        BoxOpen
    }

    /// <summary>
    /// The quest's questLevel from the data, sent when the quest is completed.
    /// </summary>
    public int index { get; private set; }

    /// <summary>
    /// What the quest waits for: a number, a scene, page or skill name, or a PlayerPrefs key,
    /// depending on the kind.
    /// </summary>
    protected string detailNeedStr;

    bool isPlaying = false;
    public bool IsClear { get; private set; }

    public void SetIndex(int index)
    {
        this.index = index;
    }

    public void SetDetailNeedStr(string detailNeedStr)
    {
        this.detailNeedStr = detailNeedStr;
    }

    public void StartPlayTypeQuest()
    {
        IsClear = false;
        isPlaying = true;
        OnStartQuest();
    }

    /// <summary>
    /// detailNeedStr read as a whole number; throws when the text is not one.
    /// </summary>
    protected int NeedNumber
    {
        get { return int.Parse(detailNeedStr); }
    }

    /// <summary>
    /// Lets a kind remember where its count started.
    /// </summary>
    protected virtual void OnStartQuest()
    {
    }

    protected abstract bool IsDone();

    void Update()
    {
        if (isPlaying && IsDone())
        {
            isPlaying = false;
            IsClear = true;
        }
    }
}
