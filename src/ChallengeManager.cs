using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The challenge page: one entry per challenge level, levels up to DataChallenge.BestLevel open,
/// and the Go button that starts the chosen level.
/// </summary>
public class ChallengeManager : SwiperManagerBase
{
    [SerializeField] private Button btnGo;

    static ChallengeManager instance;
    public static ChallengeManager Instance { get { return instance; } }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            rootCanvas = GetComponentInParent<Canvas>();
        }

        Init(DataChallenge.Count);
        // BestLevel is the highest level that may be played, so the list opens on it.
        Go(DataChallenge.BestLevel);
        btnGo.onClick.RemoveAllListeners();
        btnGo.onClick.AddListener(() =>
        {
            // The level is taken from the list position at the time of the click.
            DataChallenge.CurrentLevel = currentIndex;
            GameManager.Instance.StartChallenge();
        });
    }

    protected override void Update()
    {
        base.Update();
        // The Go button is hidden while the list moves and on levels that are not open yet.
        btnGo.gameObject.SetActive(!IsMove && currentIndex <= DataChallenge.BestLevel);
    }

    protected override void Select(SwiperListBase one)
    {
        btnGo.interactable = one.index <= DataChallenge.BestLevel;
    }

    protected override void SwiperListInit(SwiperListBase one, int index)
    {
        one.Init(index);
        one.GetComponent<Text>().text = index + string.Empty;
    }
}
