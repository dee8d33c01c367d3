/*
 * Drives the mask inventory screen: a swiper of owned masks from SwiperManagerBase, an info panel,
 * and a clean mode for disassembling many masks at once. Every action reads and changes
 * DataObtainMask by the same index as swiperList. It then re-inits the touched list item and saves
 * through NetworkingManager.SaveObtainMaskAndBox. Reroll costs and disassemble rewards come from
 * per-grade arrays scaled by the mask's level. While the info panel or clean mode is open, Update
 * skips the base swiper input.
 */
using System;
using System.Collections.Generic;
using ScottGarland;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MaskManager : SwiperManagerBase
{
    /// <summary>
    /// Set by the first instance's Awake; any later instance leaves it as it is and skips its own
    /// setup.
    /// </summary>
    private static MaskManager instance;

    [SerializeField] private UnityEngine.UI.Button btnBuy;
    [SerializeField] private UnityEngine.UI.Text btnBuyText;
    [SerializeField] private UnityEngine.UI.Text btnBuyNeedCoinText;
    [SerializeField] private UnityEngine.UI.Button btnUse;
    [SerializeField] private UnityEngine.UI.Text btnUseText;
    [SerializeField] private UnityEngine.UI.Button btnInfo;
    [SerializeField] private UnityEngine.UI.Text hint;

    [SerializeField] private GameObject InfoParent;
    [SerializeField] private UnityEngine.UI.Button   InfoBtnBuy;
    [SerializeField] private UnityEngine.UI.Text InfoBtnBuyText;
    [SerializeField] private UnityEngine.UI.Text InfoBtnBuyNeedCoinText;
    [SerializeField] private UnityEngine.UI.Text InfoBtnDeleteGainTokenText;
    [SerializeField] private UnityEngine.UI.Text InfoBtnChangeText;
    [SerializeField] private UnityEngine.UI.Text InfoBtnChangeNeedTrollTokenText;
    [SerializeField] private UnityEngine.UI.Text InfoBtnChangeNeedDiaText;
    [SerializeField] private UnityEngine.UI.Text InfoBtnChangeNeedTrollTokenAlertText;
    [SerializeField] private GameObject changeOptionConfirmAlert;
    

    [SerializeField] private UnityEngine.UI.Text InfoLevelText;
    [SerializeField] private UnityEngine.UI.Text InfoSkillData;
    [SerializeField] private UnityEngine.UI.Text InfoSkillDistinctData;
    [SerializeField] private UnityEngine.UI.Text InfoChallengeLevel;
    [SerializeField] private UnityEngine.UI.Image InfoLockMark;
    [SerializeField] private UnityEngine.UI.Image InfoSkillIcon;
    
    [SerializeField] private UnityEngine.UI.Text grade;

    [SerializeField] private GameObject deleteConfirmAlert;
    [SerializeField] private UnityEngine.UI.Text countText;
    [SerializeField] private UnityEngine.UI.Image usedMask;

    public int selectCountToDisassemble = 0;
    public Canvas canvasDisassemble;
    public Transform listDisassembleRoot;
    public Transform listRoot;

    public bool isCleanMode = false;
    public Text priceClearText;


    /// <summary>
    /// Clones of the swiper items shown in the disassemble canvas. Entry i matches swiperList[i]
    /// and DataObtainMask index i, and UpdateTotalPrice and DisassembleByClean rely on that match.
    /// </summary>
    List<MaskList> maskListForClean = new List<MaskList>();

    /// <summary>
    /// Set to true by ChangeOptionBtn or false by ChangeOptionBtn_Dia, then read by ChangeOption on
    /// confirm, so the currency charged is the one whose button opened the dialog.
    /// </summary>
    private bool isTrollToken;
    /// <summary>
    /// All three arrays are indexed by mask Grade, so Grade must be 0 to 4.
    /// </summary>
    private int[] needDiaArr = { 20, 40, 80, 150, 150 };
    private int[] needTrollTokenArr = { 5, 10, 25, 50, 50 };
    /// <summary>
    /// Example: a grade 2 mask at effective level 3 yields 5 * 1.3 = 6.5, truncated to 6 tokens.
    /// </summary>
    private int[] rewardTrollTokenArr = { 1, 2, 5, 25, 100 };

    public static MaskManager Instance{
        get {
            return instance;
        }
    }

    /// <summary>
    /// Blocks swipe handling while the info panel is shown or the disassemble list is open.
    /// </summary>
    protected override void Update()
    {
        if (InfoParent.activeInHierarchy)
            return;
        if (isCleanMode)
            return ;
        base.Update();
    }

    /// <summary>
    /// When on, clones every swiper item into the disassemble list; when off, destroys all clones.
    /// The price label is reset to "0" either way.
    /// </summary>
    public void ToggleClean(bool flag)
    {
        this.isCleanMode = flag;
        this.canvasDisassemble.enabled = flag;
        this.priceClearText.text = "0";
        if (flag == true)
        {
            for (int i = 0; i < swiperList.Count; i++)
            {
                MaskList cloneMaskListForClean = swiperList[i].GetComponent<MaskList>();
                var clone = Instantiate(cloneMaskListForClean , listDisassembleRoot);
                // The clone gets the source's data assigned explicitly, so it prices and filters
                // the same mask.
                clone.data = cloneMaskListForClean.data;
                maskListForClean.Add(clone.GetComponent<MaskList>());
                // Deck-mounted masks are cloned but hidden rather than skipped, so clone positions
                // stay aligned with swiperList. Filter checks activeInHierarchy, so it never
                // selects them.
                if( DataObtainMask.isMoutingAnyDeck(i))
                {
                    clone.gameObject.SetActive(false);
                }
                else
                {
                    clone.ToggleClean(true);
                }
            }
        } else 
        {
            // Walks backwards so each RemoveAt only shifts entries already handled.
            for (int i = maskListForClean.Count - 1; i >= 0; i--)
            {
                Destroy(maskListForClean[i].gameObject);
                maskListForClean.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// A grade of -1 selects every visible clone; any other value selects only visible clones of
    /// that grade. It only ever selects, so repeated filters add to the selection, and then the
    /// total is re-priced.
    /// </summary>
    public void Filter(int grade)
    {
        if (grade == -1)
        {
            for (int i = 0; i < maskListForClean.Count; i++)
            {
                
                if (maskListForClean[i].gameObject.activeInHierarchy)
                    maskListForClean[i].ForceSelect(true);
            }
        }
        else
        {
            for (int i = 0; i < maskListForClean.Count; i++)
            {
                if ( maskListForClean[i].gameObject.activeInHierarchy && maskListForClean[i].data.Grade == grade)
                    maskListForClean[i].ForceSelect(true);
            }
        }
        UpdateTotalPrice();
    }

    public void UpdateTotalPrice()
    {
        
        int price = 0;
        // Adds the disassemble reward of each clone whose selection image is enabled, using clone
        // position i as the DataObtainMask index.
        for (int i = 0; i < maskListForClean.Count; i++)
        {
            
            if (maskListForClean[i].selectImg.enabled)
            {
                price += GetCurrentMaskRewardTrollToken(i);
            }
        }
        // "N0" prints the sum as a whole number with group separators, such as 1,234.
        this.priceClearText.text = price.ToString("N0");
        
    }

    public void DisassembleByClean()
    {
        int token = 0;
        // Goes backwards so removing index i from DataObtainMask, swiperList and the clones does
        // not shift lower indices still to be visited. The reward is read before RemoveAt because
        // it needs the mask's data at i.
        for (int i = maskListForClean.Count - 1; i >= 0; i--)
        {
            if (maskListForClean[i].selectImg.enabled)
            {
                token+= GetCurrentMaskRewardTrollToken(i);
                DataObtainMask.RemoveAt(i);
                Destroy(swiperList[i].gameObject);
                Destroy(maskListForClean[i].gameObject);
                swiperList.RemoveAt(i);
            }
        }
        // When the summed reward is zero, an alert is shown and clean mode stays open.
        if (token == 0) {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(254));
            return;
        }

        // Closes clean mode, rebuilds the swiper, and pulls currentIndex back into range. The
        // Count check covers an empty list, where the clamp range would be 0 to -1.
        ToggleClean(false);
        UpdateInit();
        currentIndex = Mathf.Clamp(currentIndex, 0, swiperList.Count - 1);
        if (swiperList.Count > 0) {
            swiperList[currentIndex].Go();
        }
        NetworkingManager.Instance.SaveObtainMaskAndBox(rewardGold: 0, rewardToken: token);
    }

    /// <summary>
    /// Refreshes the page after masks are added or removed. It swaps the empty-inventory hint for
    /// the action buttons, shows the used mask sprite or the default one, and writes the count. It
    /// then rebuilds the swiper through Init.
    /// </summary>
    public void UpdateInit()
    {
        // This local shadows the usedMask Image field, which is reached below through this.
        DataObtainMask usedMask = DataObtainMask.UsedMask();
        if(DataObtainMask.Count == 0)
        {
            hint.gameObject.SetActive(true);
            btnBuy.gameObject.SetActive(false);
            btnInfo.gameObject.SetActive(false);
            btnUse.gameObject.SetActive(false);
        }
        else
        {
            hint.gameObject.SetActive(false);
            btnBuy.gameObject.SetActive(true);
            btnInfo.gameObject.SetActive(true);
            btnUse.gameObject.SetActive(true);
        }
        if (usedMask != null)
        {
            this.usedMask.sprite = usedMask.Data.sprite;
        } 
        else
        {
            this.usedMask.sprite = DataMask.NormalSprite;
        }

        // Shows owned versus capacity, for example "3 / 50".
        countText.text = DataObtainMask.Count + " / " + DataObtainMask.MaxCount;
        Init();
    }

    /// <summary>
    /// Only the first instance sets the singleton and lays out the swiper. Items are spaced a sixth
    /// of the screen width apart with half a space of padding on each side: a width of 1080 gives
    /// space 180 and paddings -90 and 90.
    /// </summary>
    void Awake()
    {
        if (instance == null) {
            instance = this;
            UpdateInit();
            space = Screen.width / 6f;
            paddingLeft =  (int)(-space * 0.5f);
            paddingRight = (int)(space * 0.5f);
            Init(DataObtainMask.Count);
            Go(0);
        }
    }

    public void GoUsed()
    {
        // A UseIndex of -1 means no mask is in use, so nothing is selected.
        int index = DataObtainMask.UseIndex;
        if (index != -1)
        {
            Go(index);
        }
    }

    /// <summary>
    /// Refreshes the buttons for the selected item, falling back to the item at the clamped
    /// currentIndex when none is passed. The Use label switches between strings 18 and 15 depending
    /// on whether that item is the mask in use. The coin cost is read from the clamped
    /// currentIndex.
    /// </summary>
    protected override void Select(SwiperListBase one = null)
    {
        if (swiperList.Count < 1)
        {
            return ;
        }
        btnUse.interactable = true;
        btnUseText.color = Color.black;
    
        int index = Mathf.Clamp(currentIndex, 0, swiperList.Count - 1);

        if (one == null)
        {
            one = swiperList[index];
        }
        if (DataObtainMask.UseIndex == one.index)
        {
            btnUseText.text = LocalizeManager.instance.GetString(18);
        }
        else
        {
            btnUseText.text = LocalizeManager.instance.GetString(15);
        }

        btnBuyText.text = LocalizeManager.instance.GetString(17);

        btnBuyNeedCoinText.text = LocalizeManager.GetNumText(DataObtainMask.Get(index).NeedCoin);

        UpdateUiLevelFull();
    }

    public void SelectCurrentIndex()
    {
        // Acts only when the page manager's current page has the same name as this object's
        // parent.
        if (PageManager.Instance.currentPage.name.Equals(this.transform.parent.name) == false)
            return ;
        this.Select(null);
    }

    /// <summary>
    /// Hides both buy/upgrade buttons, on the main screen and in the info panel, once the current
    /// mask is at max level.
    /// </summary>
    void UpdateUiLevelFull()
    {
        int index = Mathf.Clamp(currentIndex, 0, swiperList.Count - 1);
        if (DataObtainMask.Get(index).isMaxLevel)
        {
            InfoBtnBuy.gameObject.SetActive(false);
            btnBuy.gameObject.SetActive(false);
        }
        else
        {
            InfoBtnBuy.gameObject.SetActive(true);
            btnBuy.gameObject.SetActive(true);
        }
    }


    protected override void SwiperListInit(SwiperListBase one, int index)
    {
        one.Init(index);
    }

    /// <summary>
    /// Acts as a toggle. A mask in use is released first; the current mask is then used only if it
    /// was not the one just released. With UseIndex 2 and currentIndex 5, mask 2 is released and 5
    /// is used. With both at 5, the mask is only released. With nothing in use, index stays -1 and
    /// the current mask is used.
    /// </summary>
    public void Use()
    {
        DataObtainMask data = DataObtainMask.UsedMask();
        int index = -1;
        if (data != null) {
            index = DataObtainMask.UseIndex;
            DataObtainMask.Release();
            GameManager.Instance.audioRelease.Play();
            swiperList[index].Init(index);
            this.usedMask.sprite = DataMask.NormalSprite;
        }
        if (index != currentIndex) {
            DataObtainMask.Use(currentIndex);
            this.usedMask.sprite = DataObtainMask.UsedMask().Data.sprite;
            GameManager.Instance.audioUse.Play();
        }
        Select(swiperList[currentIndex]);
        swiperList[currentIndex].Init(currentIndex);
        GameManager.Instance.UiUpdateMask();
        NetworkingManager.Instance.SaveObtainMaskAndBox();
    }

    public void OnClickRemove(){
        // A mask mounted on any deck cannot be removed, so alert 255 shows instead of the confirm
        // dialog.
        if (DataObtainMask.isMoutingAnyDeck(currentIndex)) {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(255));
        }else {
            deleteConfirmAlert.SetActive(true);
        }
    }

    public void OnClickDisassembleConfirm() 
    {
        Disassemble();
    }
    public void OnClickChangeOptionConfirm() 
    {
        this.ChangeOption();
    }

    /// <summary>
    /// Reads the reward before removing the mask, then steps the selection back one place. Removing
    /// index 0 gives Clamp(-1, 0, n-1) = 0. It then closes the info panel and saves the token
    /// reward.
    /// </summary>
    void Disassemble()
    {
        int trollToken = GetCurrentMaskRewardTrollToken();
        DataObtainMask.RemoveAt(currentIndex);
        Destroy(swiperList[currentIndex].gameObject);
        swiperList.RemoveAt(currentIndex);
        UpdateInit();
        currentIndex = Mathf.Clamp(currentIndex - 1, 0, swiperList.Count - 1);
        if (swiperList.Count > 0) {
            swiperList[currentIndex].Go();
        }
        InfoParent.SetActive(false);
        NetworkingManager.Instance.SaveObtainMaskAndBox(rewardGold: 0, rewardToken: trollToken);
    }

    /// <summary>
    /// Runs from the confirm dialog and checks the balance again for the currency picked earlier.
    /// Only one of trollToken or cash ends up non-zero, and that cost goes to the save call.
    /// </summary>
    void ChangeOption()
    {
        int trollToken = 0;
        int cash = 0;
        if (this.isTrollToken)
        {
            if (GameManager.Instance.TrollToken < GetCurrentMaskNeedTrollToken()) {
                GameManager.Instance.audioCancel.Play();
                GameManager.Instance.Alert(LocalizeManager.instance.GetString(55));
                return ;
            }
            trollToken = GetCurrentMaskNeedTrollToken();
        } else {
            if (GameManager.Instance.Cash < needDiaArr[DataObtainMask.Get(currentIndex).Grade]) {
                GameManager.Instance.audioCancel.Play();
                GameManager.Instance.Alert(LocalizeManager.instance.GetString(33));
                return ;
            }
            cash = needDiaArr[DataObtainMask.Get(currentIndex).Grade];
        }
        GameManager.Instance.audioCoin.Play();
        DataObtainMask.ChangeOptionAt(currentIndex);
        swiperList[currentIndex].Init(currentIndex);
        NetworkingManager.Instance.SaveObtainMaskAndBox(rewardGold: 0, rewardToken: 0, cash: cash, needTrollToken: trollToken);
        changeOptionConfirmAlert.SetActive(false);

        UpdateInfo();
    }

    /// <summary>
    /// The coin check comes before the max-level check, so a player short of coins sees alert 20
    /// even at max level. The price is read before UpgradeAt, so the save is charged the
    /// pre-upgrade cost.
    /// </summary>
    public void ButAndUpgrade()
    {
        long price = DataObtainMask.Get(currentIndex).NeedCoin;
        if (GameManager.Instance.Coin < price)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(20));
        }
        else if (DataObtainMask.Get(currentIndex).isMaxLevel)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(21));
        }
        else
        {
            GameManager.Instance.audioCoin.Play();
            DataObtainMask.UpgradeAt(currentIndex);
            swiperList[currentIndex].Init(currentIndex);
            NetworkingManager.Instance.SaveObtainMaskAndBox(0, 0, 0, BigInteger.zero, price, 0, 0);
        }

        // Runs on every branch, and UpdateInfo also shows the info panel.
        UpdateInfo();
    }

    /// <summary>
    /// Only checks the token balance and opens the confirm dialog; the charge happens later in
    /// ChangeOption.
    /// </summary>
    public void ChangeOptionBtn() {
        int needToken = GetCurrentMaskNeedTrollToken();
        if (GameManager.Instance.TrollToken < needToken)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(55));
        }
        else
        {
            this.isTrollToken = true;
            changeOptionConfirmAlert.SetActive(true);
        }
        
        UpdateInfo();
    }

    public void ChangeOptionBtn_Dia() {
        int needDia = needDiaArr[DataObtainMask.Get(currentIndex).Grade];
        if (GameManager.Instance.Cash < needDia)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(33));
        }
        else
        {
            this.isTrollToken = false;
            changeOptionConfirmAlert.SetActive(true);
        }
         
        UpdateInfo();
    }

    public void OpenInfo() {
        GameManager.Instance.audioClick.Play();
        UpdateInfo();
    }

    /// <summary>
    /// Grade base scaled by 10% per level, truncated and kept within 0 to 10000. Grade 1 at level 5
    /// gives 10 * 1.5 = 15.
    /// </summary>
    int GetNeedTrollToken(int grade, int level)
    {        
        return Mathf.Clamp((int)(needTrollTokenArr[grade] * (1 + 0.1f * level)), 0, 10000);
    }

    int GetRewardTrollToken(int grade, int level)
    {        
        return Mathf.Clamp((int)(rewardTrollTokenArr[grade] * (1 + 0.1f * level)), 0, 10000);
    }
    
    int GetCurrentMaskNeedTrollToken()
    {
        int grade = DataObtainMask.Get(currentIndex).Grade;
        // The level used for pricing is GetMaskLevel of the mask's data, given its DistinctValue
        // and Level, not Level by itself.
        int level = DataObtainMask.Get(currentIndex).Data.GetMaskLevel(DataObtainMask.Get(currentIndex).DistinctValue, DataObtainMask.Get(currentIndex).Level);
        return GetNeedTrollToken(grade, level);
    }

    /// <summary>
    /// Applies the reward formula to any index; the clean-mode total and bulk disassemble pass
    /// clone positions here.
    /// </summary>
    int GetCurrentMaskRewardTrollToken(int index)
    {
        int grade = DataObtainMask.Get(index).Grade;
        int level = DataObtainMask.Get(index).Data.GetMaskLevel(DataObtainMask.Get(index).DistinctValue, DataObtainMask.Get(index).Level);
        return Mathf.Clamp((int)(rewardTrollTokenArr[grade] * (1 + 0.1f * level)), 0, 10000);
    }

    int GetCurrentMaskRewardTrollToken()
    {
        return GetCurrentMaskRewardTrollToken(currentIndex);
    }

    /// <summary>
    /// Fills the info panel from the mask at currentIndex and shows it. The coin cost is written to
    /// both the main and the info buy labels. The reroll costs in tokens and diamonds and the
    /// disassemble reward are recomputed on every call.
    /// </summary>
    void UpdateInfo() {
        DataObtainMask data = DataObtainMask.Get(currentIndex);

        btnBuyNeedCoinText.text = LocalizeManager.GetNumText(data.NeedCoin);
        InfoBtnBuyNeedCoinText.text = LocalizeManager.GetNumText(data.NeedCoin);

        InfoSkillIcon.sprite = data.Data.sprite;
        InfoSkillDistinctData.text = data.DistinceInfo();
        InfoSkillData.text = data.Info();

        // A negative ChallengeLevel leaves the challenge label blank.
        if (data.ChallengeLevel >= 0)
        {
            this.InfoChallengeLevel.text = string.Format(LocalizeManager.instance.GetString(237), data.ChallengeLevel);
        }
        else 
        {
            this.InfoChallengeLevel.text = string.Empty;
        }
        
        grade.text = data.GradeText();
        grade.color = data.GradeColor();
        
        UpdateUiLevelFull();
        InfoBtnBuyText.text = data.UpgradeHint();

        // The rich-text size tag draws the "Lv." suffix smaller than the name.
        InfoLevelText.text = data.Data.name + " <size=36>Lv." + data.Level + "</size>";
        InfoParent.SetActive(true);
        InfoBtnChangeText.text = LocalizeManager.instance.GetString(51);
        InfoBtnChangeNeedTrollTokenText.text = GetCurrentMaskNeedTrollToken().ToString();
        InfoBtnChangeNeedDiaText.text = needDiaArr[DataObtainMask.Get(currentIndex).Grade].ToString();
        InfoBtnDeleteGainTokenText.text = "+ " + GetCurrentMaskRewardTrollToken().ToString();
        InfoBtnChangeNeedTrollTokenAlertText.text = GetCurrentMaskNeedTrollToken().ToString();
   
    }
}
