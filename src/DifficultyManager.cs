/*
 * Keeps the chosen difficulty in PlayerPrefs and keeps the difficulty UI in step with it. Start
 * fills a dictionary from the scene's DifficultyList entries, then updates the status text and the
 * summary button. Assigning CurrentDifficulty swaps the highlighted entry, saves the value and
 * repeats both updates. It also maps a difficulty to its icon and its localized name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DifficultyManager : MonoBehaviour
{
    private static DifficultyManager instance;

    [SerializeField]
    private Canvas DifficultyCanvas;
    [SerializeField]
    private Text statusText;
    [SerializeField]
    private DifficultyBtn difficultyBtn;
    [SerializeField]
    private List<Sprite> difficultyIcons;

    [SerializeField]
    private EDifficulty baseDifficulty;
    [SerializeField]
    private EDifficulty currentDifficulty;
    [SerializeField]
    private List<DifficultyList> difficultyLists;

    private Dictionary<EDifficulty, DifficultyList> DifficultyListDic = new Dictionary<EDifficulty, DifficultyList>();
    private const string currentDifficultyStr = "Difficulty";

    public static DifficultyManager Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        // A second manager destroys its own game object at once, so the first one stays the
        // singleton.
        if (instance)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        instance = this;
    }

    public EDifficulty CurrentDifficulty
    {
        get
        {
            // Each read reloads from PlayerPrefs and overwrites the field; with nothing saved it
            // returns the enum value 0.
            currentDifficulty = (EDifficulty)PlayerPrefs.GetInt(currentDifficultyStr, 0);
            return currentDifficulty;
        }

        set
        {
            // Unselects the entry for the last value read or stored before it is replaced. Every
            // difficulty assigned here needs an entry in the dictionary, which is filled in Start,
            // or the lookup throws.
            DifficultyListDic[currentDifficulty].UnSelect();
            PlayerPrefs.SetInt(currentDifficultyStr, (int)value);
            currentDifficulty = value;
            DifficultyListDic[currentDifficulty].Select();

            UpdateStatusText();
            UpdateDifficultyBtn();
        }
    }

    void Start()
    {
        Init();
    }

    private void Init()
    {
        foreach (DifficultyList instance in difficultyLists)
        {
            // When two entries share a difficulty, the first one in the list wins.
            if (!(DifficultyListDic.ContainsKey(instance.Difficulty)))
            {
                DifficultyListDic.Add(instance.Difficulty, instance);
            }
        }

        UpdateStatusText();
        UpdateDifficultyBtn();
    }

    private void UpdateStatusText()
    {
        statusText.text = GetStatusStringByDifficulty(CurrentDifficulty);
    }

    private void UpdateDifficultyBtn()
    {
        difficultyBtn.Init(DifficultyListDic[CurrentDifficulty]);
    }

    private bool IsAbleToChooseDifficulty()
    {
        // True once the challenge stage index of map 9 reaches 80.
        return (DataMap.GetAt(9).ChallengeStageIndex >= 80);
    }

    public Sprite GetDifficultyImgByDifficulty(EDifficulty difficulty)
    {
        // The icon list is indexed by the enum's integer value, so it must follow the enum's
        // order.
        return difficultyIcons[(int)difficulty];
    }
    public string GetStatusStringByDifficulty(EDifficulty difficulty)
    {
        // Any value other than the three handled falls back to the same string as Easy.
        string ret = LocalizeManager.instance.GetString(450);
        switch (difficulty)
        {
            case EDifficulty.Easy:
                ret = LocalizeManager.instance.GetString(450);
                break;
            case EDifficulty.Hard:
                ret = LocalizeManager.instance.GetString(451);
                break;
            case EDifficulty.NoMercy:
                ret = LocalizeManager.instance.GetString(452);
                break;
            default:
                break;
        }

        return ret;
    }

    public void Select()
    {
        StoryManager.Instance.StoryMapUiUpdate();
    }
}
