/*
 * Drives the stage-selection swiper for the current map through one static instance. Setting
 * rebuilds one entry per stage, jumps to the stage last chosen, rewires both buttons and applies
 * the map's color and name. Select locks the Go button for stages past the unlocked one, and
 * Update keeps it hidden while the swiper moves.
 */
using UnityEngine;
using UnityEngine.UI;


public class StageManager : SwiperManagerBase
{
    [SerializeField] private Button btnGo;
    [SerializeField] private Button btnGoLastLevel;
    [SerializeField] private Text btnGoText;

    [SerializeField] private Text title;
    [SerializeField] private Image background;

    static StageManager instance;
    public static StageManager Instance { get { return instance; } }

    void Awake()
    {
        // Only the first instance registers; later ones leave the static reference unchanged.
        if (instance == null)
        {
            instance = this;
            rootCanvas = GetComponentInParent<Canvas>();
        }
    }
    public void Setting()
    {
        if (swiperList != null)
        {
            for (int i = swiperList.Count - 1; i >= 0; i--)
            {
                Destroy(swiperList[i].gameObject);
            }
        }
        swiperList.Clear();

        Init(DataMap.CurrentMap.stages.Count);
        Go(DataMap.CurrentMap.CurrentStageIndex);
        // Listeners are cleared first so repeated Setting calls do not stack handlers.
        btnGo.onClick.RemoveAllListeners();
        btnGo.onClick.AddListener(() => 
        {
            // The swiper position becomes the map's chosen stage before the story starts.
            DataMap.CurrentMap.CurrentStageIndex = currentIndex;
            GameManager.Instance.StartStory();
        });
        btnGoLastLevel.onClick.RemoveAllListeners();
        btnGoLastLevel.onClick.AddListener(() => 
        {
            Go(DataMap.CurrentMap.ChallengeableStage.index);
        });
        background.color = DataMap.CurrentMap.color;
        title.text = DataMap.CurrentMap.name;
    }
    protected override void Update()
    {
        base.Update();
        if(IsMove)
        {
            btnGo.gameObject.SetActive(false);
        }
        else
        {
            // A stage that Select locked keeps its Go button hidden.
            btnGo.gameObject.SetActive(btnGo.interactable);
        }
    }
    protected override void Select(SwiperListBase one)
    {
        if (one.index > DataMap.CurrentMap.ChallengeableStage.index)
        {
            btnGo.interactable = false;
            btnGo.gameObject.SetActive(false);
        }
        else
        {
            btnGo.interactable = true;
            btnGo.gameObject.SetActive(true);
        }
    }
    protected override void SwiperListInit(SwiperListBase one, int index)
    {
        one.Init(index);
        // Labels the entry with its swiper position.
        one.GetComponent<Text>().text = index + string.Empty;
    }
}
