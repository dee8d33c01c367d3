using UnityEngine;

/// <summary>
/// Google Play Games achievements and leaderboards, reported through Unity's Social API (the Play
/// Games plugin is the active platform on the device).
/// </summary>
public class GooglePlayManager : MonoBehaviour
{
    private static GooglePlayManager instance;
    public static GooglePlayManager Instance { get { return instance; } }

    /// <summary>
    /// Play Games ids by the game's index: 1-10 a map cleared, 16-21 mask and pet grades.
    /// </summary>
    public string[] achievementIds;
    /// <summary> 0 story stages cleared, 1 best challenge level. </summary>
    public string[] leaderboardIds;

    void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Unlocks the achievement; an index with no id is skipped.
    /// </summary>
    public void PostLevelAchievement(int index)
    {
        if (index < achievementIds.Length)
        {
            Social.ReportProgress(achievementIds[index], 100.0, success => { });
        }
    }

    public void PostLeaderboard(int board, int score)
    {
        if (board < leaderboardIds.Length)
        {
            Social.ReportScore(score, leaderboardIds[board], success => { });
        }
    }
}
