using UnityEngine.SceneManagement;

/// <summary>
/// Clear once the scene named by detailNeedStr is the active scene.
/// </summary>
public class GoToSceneQuest : PlayTypeQuest
{
    protected override bool IsDone()
    {
        return SceneManager.GetActiveScene().name.Equals(detailNeedStr);
    }
}
