using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Story page: the Const.STORY_COUNT maps of the difficulty chosen in DifficultyManager, maps
/// past the challengeable one shown locked.
/// </summary>
public class StoryManager : MonoBehaviour
{
    static StoryManager instance;
    public static StoryManager Instance { get { return instance; } }

    /// <summary> 맵 버튼의 이름과 잠금 표시 (Const.STORY_COUNT개) </summary>
    public Text[] mapNameTexts;
    public GameObject[] mapLocks;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        StoryMapUiUpdate();
    }

    /// <summary>
    /// Difficulty n shows maps n*STORY_COUNT to n*STORY_COUNT + STORY_COUNT - 1, e.g. Hard shows
    /// maps 10 to 19.
    /// </summary>
    public void StoryMapUiUpdate()
    {
        int first = (int)DifficultyManager.Instance.CurrentDifficulty * Const.STORY_COUNT;
        for (int i = 0; i < mapNameTexts.Length; i++)
        {
            int index = first + i;
            bool exists = index < DataMap.Count;
            mapNameTexts[i].text = exists ? DataMap.GetAt(index).name : string.Empty;
            mapLocks[i].SetActive(!exists || DataMap.ChallengeableMap.index < index);
        }
    }
}
