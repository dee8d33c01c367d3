/*
 * Runs the box-opening reward screen. Open shows a loading panel and settles the reward type, with
 * mask boxes rolling a type through ItemRateFromBox. It fills the reward texts and adds an item of
 * that type with a random grade, posts achievements and refreshes the matching manager. It also
 * counts the opening in PlayerPrefs and reports it to the server unless it came from the shop or
 * mail. OpenCallback hides the loading panel and plays the animation, and Next opens the page for
 * the type kept in currentRewardType.
 */
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;

public class ObtainMaskManager : MonoBehaviour
{
    private static ObtainMaskManager instance;

    [SerializeField] private Image boxIcon;
    [SerializeField] private Image maskIcon;
    [SerializeField] private Text maskGrade;
    [SerializeField] private Text maskName;
    [SerializeField] private Text getCash;
    [SerializeField] private Text getCoin;
    [SerializeField] private Text getExp;
    [SerializeField] private Text getMaskToken;
#region getters
    public 	static ObtainMaskManager Instance
    {
        get
        {
            return instance;
        }
    }
#endregion

    public Sprite petBoxSprite;
    public Sprite runeBoxSprite;
    
    public GameObject loadingPanel;
    DataBox.RewardType currentRewardType;

    private Animator anim;

    /// <summary>
    /// The first instance becomes the singleton and caches the child Animator; any duplicate is
    /// destroyed at once.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            anim = this.GetComponentInChildren<Animator>();
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// Draws a float from 0 to 100: below 1 gives grade 3 (1%), below 5 gives 2 (4%), below 25
    /// gives 1 (20%), and anything else gives 0 (75%). A draw of 3.2 gives grade 2.
    /// </summary>
    int GetRandomGradeForPet()
    {
        var c = Random.Range(0f, 100f);
        Debug.Log(c);
        if (c < 1) {
            return 3;
        } else if (c < 5) {
            return 2;
        } else if (c < 25) {
            return 1;
        } else {
            return 0;
        }
    }

    /// <summary>
    /// Ends the step started by Open by hiding its loading panel and starting the reveal animation.
    /// </summary>
    public void OpenCallback() 
    {
        loadingPanel.SetActive(false);
        anim.Play("ObtainMask");
    }

    public void Open(DataObtainBox dataObtainBox, bool isShopOrMail = false)
    {
        loadingPanel.SetActive(true);
        currentRewardType = dataObtainBox.Data.rewardType; 

        // A mask box does not fix the reward type; the box index picks one at random, which can
        // land on any branch below.
        if (currentRewardType.Equals(DataBox.RewardType.MASK))
        {
            currentRewardType = ItemRateFromBox.GetRandomRewardTypeByBoxIndex(dataObtainBox.index);
        }

        
        
        var expToAdd = dataObtainBox.RewardExp;
        // The level-up count uses current Exp plus the reward. One or more level-ups shows text
        // 296; otherwise the reward is shown as a two-decimal percent of the current level.
        var levelUpNum = GameManager.Instance.GetLevelUpNum(BigInteger.Add(GameManager.Instance.Exp, expToAdd));
        if(levelUpNum >= 1)
        {
            getExp.text = string.Format(LocalizeManager.instance.GetString(296) , levelUpNum);
        }
        else
        {
            getExp.text = string.Format("{0}", GameManager.Instance.GetExpRate(expToAdd , GameManager.Instance.Level).ToString("P2"));
        }

        getCoin.text = LocalizeManager.GetNumText(dataObtainBox.RewardCoin);
        getCash.text = dataObtainBox.RewardCash.ToString("N0");
        getMaskToken.text = dataObtainBox.RewardToken.ToString("N0");
        

        GameManager.Instance.audioClick.Play();
        boxIcon.sprite = dataObtainBox.Data.sprite;
        // Each branch adds an item at a grade from the box's GetRandomGrade. For pets and masks,
        // grades 2 and 3 post an extra achievement before the base one.
        if (currentRewardType == DataBox.RewardType.PET)
        {
            var data = DataObtainPet.AddByPetGrade(dataObtainBox.GetRandomGrade());
            maskGrade.text = data.GradeText();

            maskGrade.color = data.GradeColor();
            maskName.text = data.Data.name;
            maskIcon.sprite = data.Data.sprite;
            if(data.Grade==2)
            {
                GooglePlayManager.Instance.PostLevelAchievement(20);
            }
            else if (data.Grade == 3)
            {
                GooglePlayManager.Instance.PostLevelAchievement(21);
            }
            GooglePlayManager.Instance.PostLevelAchievement(19);

            PetManager.Instance.UpdateInit();
        }
        else if (currentRewardType == DataBox.RewardType.MASK)
        {
            var data = DataObtainMask.AddByMaskGrade(dataObtainBox.GetRandomGrade(), dataObtainBox.ChallengeLevel);
            maskGrade.text = data.GradeText();
            maskGrade.color = data.GradeColor();
            maskName.text = data.Data.name;
            maskIcon.sprite = data.Data.sprite;



            if (data.Grade==2)
            {
                GooglePlayManager.Instance.PostLevelAchievement(17);
            }
            else if (data.Grade == 3)
            {
                GooglePlayManager.Instance.PostLevelAchievement(18);
            }
            GooglePlayManager.Instance.PostLevelAchievement(16);

            MaskManager.Instance.UpdateInit();
        }
        else if (currentRewardType == DataBox.RewardType.RUNE)
        {
            // The rune is built directly and passed to RuneManager; its name and sprite are read
            // from the rune itself.
            var data= new DataObtainRune(dataObtainBox.GetRandomGrade());
            RuneManager.Instance.AddRune(data);
            maskGrade.text = data.GradeText();
            maskGrade.color = data.GradeColor();
            maskName.text = data.name;
            maskIcon.sprite = data.sprite;
        }
        else if (currentRewardType == DataBox.RewardType.GLOVE)
        {
            var data = DataObtainGlove.AddByGloveGrade(dataObtainBox.GetRandomGrade() , dataObtainBox.ChallengeLevel);
            maskGrade.text = data.GradeText();
            maskGrade.color = data.GradeColor();
            maskName.text = data.Data.name;
            maskIcon.sprite = data.Data.sprite;
            GloveManager.Instance.UpdateInit();
        }
        else if (currentRewardType == DataBox.RewardType.CAPE)
        {
            var data = DataObtainCape.AddByGloveGrade(dataObtainBox.GetRandomGrade() , dataObtainBox.ChallengeLevel);
            maskGrade.text = data.GradeText();
            maskGrade.color = data.GradeColor();
            maskName.text = data.Data.name;
            maskIcon.sprite = data.Data.sprite;

            CapeManager.Instance.UpdateInit();
        }
        else
        {
            // An unmatched type only logs an error; the box is still counted and reported below.
            Debug.LogError("rewardType is NONE");
        }
  

  
        // Counts every opened box in PlayerPrefs, whatever its type.
        PlayerPrefs.SetInt(Const.SUM_OPEN_BOX_COUNT, PlayerPrefs.GetInt(Const.SUM_OPEN_BOX_COUNT, 0) + 1);
        // Boxes from the shop or mail skip the BoxOpen server call.
        if(isShopOrMail==false)
        {
            NetworkingManager.Instance.BoxOpen(dataObtainBox);
        }
    }

    public void Clear()
    {
        anim.Play("Clear");
    }

    public void Skip()
    {
        anim.Play("Skip");
    }

    /// <summary>
    /// Clears the screen and opens the page for the reward type just obtained. Swiper-based pages
    /// rebuild and jump to their last item, where the new one is expected. Runes select the page
    /// first, then the last rune.
    /// </summary>
    public void Next()
    {
        Clear();
        if (currentRewardType == DataBox.RewardType.MASK)
        {
            MaskManager.Instance.UpdateInit();
            MaskManager.Instance.GoLast();
            PageManager.Instance.Select("Mask");
        }
        else if (currentRewardType == DataBox.RewardType.PET)
        {
            PetManager.Instance.UpdateInit();
            PetManager.Instance.GoLast();
            PageManager.Instance.Select("Supporter");
        }
        else if (currentRewardType == DataBox.RewardType.RUNE)
        {
            PageManager.Instance.Select("Rune");
            RuneManager.Instance.SelectLastRuneList();
        }
        else if (currentRewardType == DataBox.RewardType.GLOVE)
        {
            GloveManager.Instance.UpdateInit();
            GloveManager.Instance.GoLast();
            PageManager.Instance.Select("Glove");
        }
        else if (currentRewardType == DataBox.RewardType.CAPE)
        {
            CapeManager.Instance.UpdateInit();
            CapeManager.Instance.GoLast();
            PageManager.Instance.Select("Cape");
        }
    }

    /// <summary>
    /// Called from animation events: 0 plays the beep, 1 the box break, and 2 the box move; any
    /// other index does nothing.
    /// </summary>
    void AniEvent(int index)
    {
        if (index == 0) {
            GameManager.Instance.audioBeep.Play();
        }
        else if (index == 1) {
            GameManager.Instance.audioMaskBoxBreak.Play();
        }
        else if (index == 2) {
            GameManager.Instance.audioMaskBoxMove.Play();
        }
    }
}
