/*
 * Runs the main menu swiper. The first instance's Awake collects the child swiper items and sets
 * spacing. It shows the challenge lock or rank, the story rank and the used mask icon, then builds
 * the swiper and runs the tutorial check. Update shows or hides the arrow buttons by position, and
 * GoLeft and GoRight step one item. The navigation handlers gate challenge and map access on
 * DataMap progress before loading a scene or page.
 */
using ScottGarland;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : SwiperManagerBase
{
    private static MenuManager instance = null;

    [SerializeField] private UnityEngine.UI.Image EscapeLock;
    [SerializeField] private UnityEngine.UI.Text ChallengeRankTextUi;
    [SerializeField] private UnityEngine.UI.Image maskIcon;
    [SerializeField] private UnityEngine.UI.Text StoryRankTextUi;
    [SerializeField] private GameObject exitAlert;
    [SerializeField] private UnityEngine.UI.Button btnRight;
    [SerializeField] private UnityEngine.UI.Button btnLeft;
    /// <summary>
    /// Static, so it keeps its value when the scene reloads; Start shows the "notice" popup once
    /// per app run.
    /// </summary>
    public static bool noticeOn = false;

    public static MenuManager Instance{
        get {
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null) {
            instance = this;

            // The x of the viewport point (1/3, 1/3) in screen pixels is a third of the screen
            // width, for example 360 on a 1080-wide screen.
            space = Camera.main.ViewportToScreenPoint(Vector3.one / 3f).x;

            foreach (var one in this.GetComponentsInChildren<SwiperListBase>()) {
                swiperList.Add(one);
            }

            if(DataMap.isChallengeableGetMask == false)
            {
                this.EscapeLock.gameObject.SetActive(true);
            }

            else
            {
                this.EscapeLock.gameObject.SetActive(false);
                // A rank of -1 means no rank, shown as an empty label.
                if (GameManager.Instance.ChallengeRank != -1)
                {
                    this.ChallengeRankTextUi.text = GameManager.Instance.ChallengeRank.ToString("N0") + " " + LocalizeManager.instance.GetString(201);
                }
                else
                {
                    this.ChallengeRankTextUi.text = string.Empty;
                }
            }

            if (GameManager.Instance.StoryRank != -1)
            {
                this.StoryRankTextUi.text = GameManager.Instance.StoryRank.ToString("N0") + " " + LocalizeManager.instance.GetString(201);
            }
            else
            {
                this.StoryRankTextUi.text = string.Empty;
            }


            paddingLeft = 0;
            paddingRight = 0;
            marginSwiperRightIndex = 2;
            DataObtainMask usedMask = DataObtainMask.UsedMask();
            if (usedMask != null)
            {
                this.maskIcon.sprite = usedMask.Data.sprite;
            }
            GameManager.Instance.UiUpdateMask();
            Init();
            Go(0);

            GameManager.Instance.TutorialCheckInMenuScene();
        }
    }

    protected  override void Update()
    {
        // At index 0 only the left arrow is hidden, and at Count - 3 only the right arrow; the
        // other arrow keeps its previous state until the else branch re-shows both.
        if (currentIndex == 0)
        {
            btnLeft.gameObject.SetActive(false);
        }
        else if( currentIndex == swiperList.Count - 3)
        {
            btnRight.gameObject.SetActive(false);
        }
        else
        {
            btnLeft.gameObject.SetActive(true);
            btnRight.gameObject.SetActive(true);
        }
        
        base.Update();
    }

    public void GoRight()
    {
        Go(currentIndex+1);
    }
    public void GoLeft()
    {
        Go(currentIndex-1);
    }

    void Start()
    {
        if(noticeOn == false)
        {
            noticeOn = true;
            IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.showPopUp("notice");
        }
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void GoChallenge()
    {
        if (DataMap.isChallengeableGetMask == false)
        {
            GameManager.Instance.audioAlert.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(203));
        }
        else 
        {
            GameManager.Instance.audioClick.Play();
            SceneManager.LoadScene("Challenge");
        }
    }

    public void GoMap(int index)
    {
        // A map is open only up to ChallengeableMap.index; with that at 3, asking for map 4 shows
        // alert 204.
        if (DataMap.ChallengeableMap.index < index)
        {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(204));
            GameManager.Instance.audioAlert.Play();
            return ;
        }

        DataMap.SetCurrentMap(index);
        PageManager.Instance.Select("Stage");
    }

    public void GoTraning()
    {
        GameManager.Instance.audioClick.Play();
        SceneManager.LoadScene("TrainingAttack");
    }

    protected override void SwiperListInit(SwiperListBase one, int index)
    {
        one.Init(index);
    }
}
