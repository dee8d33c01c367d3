/*
 * Runs the cape inventory screen: a swiper of owned capes with buttons to equip, upgrade, change
 * options and disassemble capes for troll tokens, plus a clean mode for disassembling several
 * capes at once. Each action reads or changes DataObtainCape at the swiper's currentIndex,
 * rebuilds the affected swiper item with Init, refreshes the buttons through Select or UpdateInfo,
 * and then calls NetworkingManager.SaveObtainCapeAndBox. Swiper items and DataObtainCape entries
 * share indexes, so a removal deletes both at the same index. Clean mode builds a list of copies
 * of the swiper items in the same order, so one index finds the copy, the swiper item and the
 * data. While the info panel is open or clean mode is on, the base swiper Update is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using ScottGarland;

public class CapeManager : SwiperManagerBase
{
    #region buy unit
    [SerializeField]
    private Button btnBuy = null;
    [SerializeField]
    private Text btnBuyText = null;
    [SerializeField]
    private Text btnBuyNeedCoinText = null;
    #endregion
    #region Use
    [SerializeField]
    private Button btnUse = null;
    [SerializeField]
    private Text btnUseText = null;
    #endregion
    #region Info
    [SerializeField]
    private Button btnInfo = null;
    #endregion
    #region Info Layout
    [SerializeField]
    private Text hint = null;
    [SerializeField]
    private GameObject InfoParent = null;
    [SerializeField]
    private Button InfoBtnBuy = null;
    [SerializeField]
    private Text InfoBtnBuyText = null;
    [SerializeField]
    private Text InfoBtnBuyNeedCoinText = null;
    [SerializeField]
    private Text InfoBtnDeleteGainTokenText = null;
    [SerializeField]
    private Text InfoBtnChangeText = null;
    [SerializeField]
    private Text InfoBtnChangeNeedTrollTokenText = null;
    [SerializeField]
    private Text InfoBtnChangeNeedDiaText = null;
    [SerializeField]
    private Text InfoBtnChangeNeedTrollTokenAlertText = null;
    [SerializeField]
    private GameObject changeOptionConfirmAlert = default;
    [SerializeField]
    private Text InfoLevelText = null;
    [SerializeField]
    private Text InfoSkillData = null;
    [SerializeField]
    private Text InfoSkillDistinctData = null;
    [SerializeField]
    private Text InfoChallengeLevel = null;
    [SerializeField]
    private Image InfoLockMark = null;
    [SerializeField]
    private Image InfoSkillIcon = null;
    [SerializeField]
    private Text grade = null;
    #endregion
    #region Remove
    [SerializeField]
    private GameObject deleteConfirmAlert = null;
    #endregion

    [SerializeField]
    private Text countText = null;
    [SerializeField]
    private Image usedCape = null;

    /// <summary>
    /// Set only by the first Awake; a later instance leaves it pointing at the first one.
    /// </summary>
    static CapeManager instance = null;
    public static CapeManager Instance
    {
        get
        {
            return instance;
        }
    }
    /// <summary>
    /// Stops swiping input while the info panel covers the swiper or the clean list is shown, so
    /// currentIndex cannot change under an open panel.
    /// </summary>
    protected override void Update()
    {
        if (InfoParent.activeInHierarchy)
        {
            return;
        }

        if(isCleanMode)
        {
            return;
        }

        base.Update();
    }

    public int selectCountToDisassemble;
    public Canvas canvasDisassemble;
    public Transform listDisassembleRoot;
    /// <summary>
    /// Copies of the swiper items shown in clean mode, one per swiper item in the same order,
    /// including hidden ones, so index i matches swiperList[i] and DataObtainCape index i.
    /// </summary>
    List<CapeList> capeListForClean = new List<CapeList>();
    public Transform listRoot;
    public bool isCleanMode;
    public Text priceClearText;

    /// <summary>
    /// Entering builds the copy list and leaving destroys it, so the list only holds entries while
    /// clean mode is on. The price label is reset to "0" either way.
    /// </summary>
    public void ToggleClean(bool flag)
    {
        isCleanMode = flag;
        canvasDisassemble.enabled = flag;
        priceClearText.text = "0";

        if (flag)
        {
            for (int i = 0; i < swiperList.Count; i++)
            {
                // Each copy gets the prefab's data reference, so grade and selection checks on the
                // copy describe the same cape.
                CapeList prefab = swiperList[i].GetComponent<CapeList>();
                var cape = Instantiate<CapeList>(prefab, listDisassembleRoot);
                cape.data = prefab.data;
                capeListForClean.Add(cape);

                // Capes mounted on any deck are still added but hidden, which keeps indexes
                // aligned; Filter skips them because they are not active in the hierarchy.
                if (DataObtainCape.isMoutingAnyDeck(i))
                {
                    cape.gameObject.SetActive(false);
                    continue;
                }

                cape.ToggleClean(true);
            }
        }
        else
        {
            // Walks backwards so RemoveAt never shifts an entry that has not been visited yet.
            for (int i = capeListForClean.Count - 1; i >= 0; i--)
            {
                Destroy(capeListForClean[i].gameObject);
                capeListForClean.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// A grade of -1 selects every visible copy; any other value selects only visible copies of
    /// that grade. Selections already made are not cleared. The price label is then refreshed.
    /// </summary>
    public void Filter(int grade)
    {
        if(grade == -1)
        {
            for (int i = 0; i < capeListForClean.Count; i++)
            {
                if (capeListForClean[i].gameObject.activeInHierarchy)
                {
                    capeListForClean[i].ForceSelect(true);
                }
            }
        }
        else
        {
            for (int i = 0; i < capeListForClean.Count; i++)
            {
                if (capeListForClean[i].gameObject.activeInHierarchy && capeListForClean[i].data.Grade == grade)
                {
                    capeListForClean[i].ForceSelect(true);
                }
            }
        }

        UpdateTotalPrice();
    }

    /// <summary>
    /// Adds the disassembly reward of every copy whose selection image is enabled, then formats the
    /// total with thousands separators ("N0"), e.g. 1250 shows as "1,250".
    /// </summary>
    public void UpdateTotalPrice()
    {
        int totalPrice = 0;
        for (int i = 0; i < capeListForClean.Count; i++)
        {
            if (capeListForClean[i].selectImg.enabled)
            {
                totalPrice += GetCurrentCapeRewardTrollToken(i);
            }
        }
        priceClearText.text = totalPrice.ToString("N0");
    }

    /// <summary>
    /// Runs backwards so that removing index i from DataObtainCape and swiperList leaves lower
    /// indexes valid for the rest of the loop. Each reward is read before RemoveAt, because the
    /// getter looks the cape up by index.
    /// </summary>
    public void DisassembleByClean()
    {
        int totalPrice = 0;

        for (int i = capeListForClean.Count - 1; i >= 0; i--)
        {
            if (capeListForClean[i].selectImg.enabled)
            {
                totalPrice += GetCurrentCapeRewardTrollToken(i);
                DataObtainCape.RemoveAt(i);
                Destroy(swiperList[i].gameObject);
                Destroy(capeListForClean[i].gameObject);
                swiperList.RemoveAt(i);
            }
        }

        // Every reward is at least 1, so a total of 0 means nothing was selected; the alert is
        // shown and clean mode stays on.
        if(totalPrice == 0)
        {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(456));
            return;
        }

        // Leaves clean mode, which destroys the remaining copies, then rebuilds the swiper and
        // clamps the selection into the shorter list before moving to it.
        ToggleClean(false);
        UpdateInit();
        currentIndex = Mathf.Clamp(currentIndex, 0, swiperList.Count - 1);
        if (swiperList.Count > 0)
        {
            swiperList[currentIndex].Go();
        }

        NetworkingManager.Instance.SaveObtainCapeAndBox(0,totalPrice,0,BigInteger.zero,0,0,0);
    }

    /// <summary>
    /// Called after every change in the cape count. With no capes only the hint shows; otherwise
    /// the buy, info and use buttons show. Init(-1) rebuilds the swiper from the base class.
    /// </summary>
    public void UpdateInit()
    {
        DataObtainCape dataCape = DataObtainCape.UsedCape();

        if (DataObtainCape.Count == 0)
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

        if (dataCape != null)
        {
            usedCape.sprite = dataCape.Data.sprite;
        }
        else
        {
            // With no equipped cape the preview shows the default sprite.
            usedCape.sprite = DataCape.NormalSprite;
        }

        // Shows owned and maximum counts, e.g. "3 / 20".
        countText.text = DataObtainCape.Count + " / " + DataObtainCape.MaxCount;

        Init(-1);
    }

    /// <summary>
    /// Only the first instance initializes; the item spacing is a sixth of the screen width, e.g.
    /// 1080 pixels gives space 180 and padding -90 and 90.
    /// </summary>
    protected void Awake()
    {
        if (instance == null)
        {
            instance = this;

            UpdateInit();


            space = Screen.width / 6.0f;
            paddingLeft = (int)(-space * 0.5f);
            paddingRight = (int)(space * 0.5f);

            Init(DataObtainCape.Count);
            Go(0);
        }
    }

    /// <summary>
    /// A UseIndex of -1 means no cape is equipped, so there is nothing to move to.
    /// </summary>
    public void GoUsed()
    {
        int index = DataObtainCape.UseIndex;

        if (index == -1)
        {
            return;
        }

        Go(index);
    }

    /// <summary>
    /// Does nothing on an empty list. The index is clamped because a removal can leave currentIndex
    /// past the end.
    /// </summary>
    protected override void Select(SwiperListBase one = null)
    {
        if (swiperList.Count < 1)
        {
            return;
        }

        btnUse.interactable = true;
        btnUseText.color = Color.black;

        int _currentIndex = Mathf.Clamp(currentIndex, 0, swiperList.Count - 1);

        if(one == null)
        {
            one = swiperList[_currentIndex];
        }

        // The use button shows one label when the selected cape is the equipped one and another
        // otherwise.
        if (DataObtainCape.UseIndex == one.index)
        {
            btnUseText.text = LocalizeManager.instance.GetString(18);
        }
        else
        {
            btnUseText.text = LocalizeManager.instance.GetString(15);
        }

        btnBuyText.text = LocalizeManager.instance.GetString(17);
        btnBuyNeedCoinText.text = LocalizeManager.GetNumText(DataObtainCape.Get(_currentIndex).NeedCoin);

        UpdateUiLevelFull();
    }

    /// <summary>
    /// Only refreshes when the page shown by PageManager is the one whose name matches this
    /// object's parent.
    /// </summary>
    public void SelectCurrentIndex()
    {
        if (!PageManager.Instance.currentPage.name.Equals(transform.parent.name))
        {
            return;
        }

        Select();
    }

    /// <summary>
    /// Hides both upgrade buttons for a cape at maximum level and shows them otherwise.
    /// </summary>
    private void UpdateUiLevelFull()
    {
        if (DataObtainCape.Get(currentIndex).isMaxLevel)
        {
            InfoBtnBuy.gameObject.SetActive(false);
            btnBuy.gameObject.SetActive(false);
            return;
        }

        InfoBtnBuy.gameObject.SetActive(true);
        btnBuy.gameObject.SetActive(true);
    }

    protected override void SwiperListInit(SwiperListBase one, int index)
    {
        one.Init(index);
    }

    /// <summary>
    /// Works as a toggle. The equipped cape is released first; if it was the selected one,
    /// prevIndex equals currentIndex and nothing is equipped again. Example: cape 2 equipped and 2
    /// selected unequips it; cape 2 equipped and 5 selected moves the equipped cape to 5. With
    /// nothing equipped prevIndex stays -1, so the selected cape is equipped.
    /// </summary>
    public void Use()
    {
        DataObtainCape releaseCape = DataObtainCape.UsedCape();
        int prevIndex = -1;

        // release cape
        if (releaseCape != null)
        {
            prevIndex = DataObtainCape.UseIndex;
            DataObtainCape.Release();
            GameManager.Instance.audioRelease.Play();
            // Rebuilds the released item so it no longer shows as equipped.
            swiperList[prevIndex].Init(prevIndex);
            usedCape.sprite = DataCape.NormalSprite;
        }

        if (prevIndex != currentIndex)
        {
            DataObtainCape.Use(currentIndex);
            usedCape.sprite = DataObtainCape.UsedCape().Data.sprite;
            GameManager.Instance.audioUse.Play();
        }


        Select(swiperList[currentIndex]);
        swiperList[currentIndex].Init(currentIndex);

        NetworkingManager.Instance.SaveObtainCapeAndBox(0,0,0,BigInteger.zero,0,0,0);
    }

    #region BTN ACTION: inform, delete, use
    /// <summary>
    /// Capes mounted on a deck cannot be removed; the confirm alert only opens for unmounted capes.
    /// </summary>
    public void OnClickRemove()
    {
        if(DataObtainCape.isMoutingAnyDeck(currentIndex))
        {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(474));
            return;
        }
        deleteConfirmAlert.SetActive(true);
    }

    public void OnClickDisassembleConfirm()
    {
        Disassemble();
    }

    public void OnClickChangeOptionConfirm()
    {
        ChangeOption();
    }

    private void Disassemble()
    {
        // The reward is read before RemoveAt, while currentIndex still points at this cape.
        int BTGetCount = GetCurrentCapeRewardTrollToken();
        DataObtainCape.RemoveAt(currentIndex);
        Destroy(swiperList[currentIndex].gameObject);
        swiperList.RemoveAt(currentIndex);
        UpdateInit();
        // Moves to the previous cape, e.g. removing index 3 selects 2, and removing index 0 stays
        // at 0. After removing the last cape the clamp gives 0 and the Count guard skips Go.
        currentIndex = Mathf.Clamp(currentIndex - 1, 0, swiperList.Count - 1);
        if (swiperList.Count > 0)
        {
            swiperList[currentIndex].Go();
        }
        InfoParent.SetActive(false);

        NetworkingManager.Instance.SaveObtainCapeAndBox(0,BTGetCount,0,BigInteger.zero,0,0,0);
    }

    /// <summary>
    /// Pays with the currency chosen when the confirm alert was opened (isTrollToken), checking the
    /// balance again at confirm time. The amount paid is passed as the sixth argument for troll
    /// tokens or the seventh for cash.
    /// </summary>
    private void ChangeOption()
    {
        int getTroll = 0;
        int getGem = 0;
        if (isTrollToken)
        {
            // 5, 10, 25, 50, 50
            if (GameManager.Instance.TrollToken < GetCurrentCapeNeedTrollToken())
            {
                GameManager.Instance.audioCancel.Play();
                GameManager.Instance.Alert(LocalizeManager.instance.GetString(55));
                return;
            }
            // The troll-token price grows with cape level, while the cash price below depends on
            // grade only.
            getTroll = GetCurrentCapeNeedTrollToken();
        }
        else
        {
            // 20, 40, 80, 150, 150
            if (GameManager.Instance.Cash < needDiaArr[DataObtainCape.Get(currentIndex).Grade])
            {
                GameManager.Instance.audioCancel.Play();
                GameManager.Instance.Alert(LocalizeManager.instance.GetString(33));
                return;
            }
            getGem = needDiaArr[DataObtainCape.Get(currentIndex).Grade];
        }
        
        {
            GameManager.Instance.audioCoin.Play();
            DataObtainCape.ChangeOptionAt(currentIndex);
            swiperList[currentIndex].Init(currentIndex);
            NetworkingManager.Instance.SaveObtainCapeAndBox(0,0,0,BigInteger.zero,0, getTroll, getGem);
        }


        changeOptionConfirmAlert.SetActive(false);
        UpdateInfo();
    }

    /// <summary>
    /// Checks coins first, then maximum level; on success the price is read before UpgradeAt, so
    /// the amount saved is the one checked. UpdateInfo runs in every case and reopens the info
    /// panel.
    /// </summary>
    public void ButAndUpgrade()
    {
        long needCoin = DataObtainCape.Get(currentIndex).NeedCoin;
        if(GameManager.Instance.Coin < needCoin)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(20));
        }
        else if(DataObtainCape.Get(currentIndex).isMaxLevel)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(21));
        }
        else
        {
            GameManager.Instance.audioCoin.Play();
            DataObtainCape.UpgradeAt(currentIndex);
            swiperList[currentIndex].Init(currentIndex);
            NetworkingManager.Instance.SaveObtainCapeAndBox(0,0,0,BigInteger.zero,needCoin,0,0);
        }

        UpdateInfo();
    }

    /// <summary>
    /// Indexed by cape grade, so a grade must be 0 to 4 or the lookup throws
    /// IndexOutOfRangeException.
    /// </summary>
    int[] needDiaArr = new int[] { 20, 40, 80, 150, 150 };
    int[] needTrollTokenArr = new int[] { 5, 10, 25, 50, 50 };
    /// <summary>
    /// Remembers which change button opened the confirm alert, for ChangeOption to charge the
    /// matching currency.
    /// </summary>
    bool isTrollToken;
    public void ChangeOptionBtn()
    {
        // 바꾸기 위해 지불하는 금액
        int needTroll = GetCurrentCapeNeedTrollToken();
        if (GameManager.Instance.TrollToken < needTroll)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(55));
        }
        else
        {
            isTrollToken = true;
            changeOptionConfirmAlert.SetActive(true);
        }
        UpdateInfo();
    }

    /// <summary>
    /// Cash-priced counterpart of ChangeOptionBtn, using the flat per-grade price.
    /// </summary>
    public void ChangeOptionBtn_Dia()
    {
        int needDia = needDiaArr[DataObtainCape.Get(currentIndex).Grade];
        if (GameManager.Instance.Cash < needDia)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(33));
        }
        else
        {
            isTrollToken = false;
            changeOptionConfirmAlert.SetActive(true);
        }
        UpdateInfo();
    }

    // 1, 2, 5, 25, 100
    int[] rewardTrollTokenArr = new int[] { 1, 2, 5, 25, 100 };
    #endregion

    #region INFO
    public void OpenInfo()
    {
        GameManager.Instance.audioClick.Play();
        UpdateInfo();
    }
    #endregion

    /// <summary>
    /// Scales the base price by 10% per level and truncates, e.g. grade 2 at level 3 gives (int)(25
    /// × 1.3) = 32, kept within 0 to 10000.
    /// </summary>
    private int GetNeedTrollToken(int grade, int level)
    {
        return Mathf.Clamp((int)(needTrollTokenArr[grade] * (1 + 0.1f * level)), 0, 10000);
    }

    private int GetRewardTrollToken(int grade, int level)
    {
        return Mathf.Clamp((int)(rewardTrollTokenArr[grade] * (1 + 0.1f * level)), 0, 10000);
    }

    /// <summary>
    /// Uses the level returned by GetCapeLevel from the cape's DistinctValue and Level, not the raw
    /// Level field.
    /// </summary>
    private int GetCurrentCapeNeedTrollToken()
    {
        int grade = DataObtainCape.Get(currentIndex).Grade;
        int level = DataObtainCape.Get(currentIndex).Data.GetCapeLevel(DataObtainCape.Get(currentIndex).DistinctValue, DataObtainCape.Get(currentIndex).Level);
        return GetNeedTrollToken(grade, level);
    }

    /// <summary>
    /// Same formula as GetRewardTrollToken, e.g. grade 3 at level 2 gives (int)(25 × 1.2) = 30
    /// tokens.
    /// </summary>
    private int GetCurrentCapeRewardTrollToken(int index)
    {
        int grade = DataObtainCape.Get(index).Grade;
        int level = DataObtainCape.Get(index).Data.GetCapeLevel(DataObtainCape.Get(index).DistinctValue, DataObtainCape.Get(index).Level);
        return Mathf.Clamp((int)(rewardTrollTokenArr[grade] * (1 + 0.1f * level)), 0, 10000);
    }

    private int GetCurrentCapeRewardTrollToken()
    {

        return GetCurrentCapeRewardTrollToken(currentIndex);
    }

    /// <summary>
    /// Fills the info panel for the cape at currentIndex and makes the panel visible, which also
    /// pauses the swiper in Update.
    /// </summary>
    private void UpdateInfo()
    {
        DataObtainCape currentDataCapeObtain = DataObtainCape.Get(currentIndex);
        btnBuyNeedCoinText.text = LocalizeManager.GetNumText(currentDataCapeObtain.NeedCoin);
        InfoBtnBuyNeedCoinText.text = LocalizeManager.GetNumText(currentDataCapeObtain.NeedCoin);
        InfoSkillIcon.sprite = currentDataCapeObtain.Data.sprite;
        InfoSkillDistinctData.text = currentDataCapeObtain.DistinceInfo();
        InfoSkillData.text = currentDataCapeObtain.Info();

        // A negative ChallengeLevel leaves the challenge line empty.
        if(currentDataCapeObtain.ChallengeLevel >=0)
        {
            InfoChallengeLevel.text = string.Format(LocalizeManager.instance.GetString(237), currentDataCapeObtain.ChallengeLevel);
        }
        else
        {
            InfoChallengeLevel.text = string.Empty;
        }
        
        grade.text = currentDataCapeObtain.GradeText();
        grade.color = currentDataCapeObtain.GradeColor();

        UpdateUiLevelFull();

        InfoBtnBuyText.text = currentDataCapeObtain.UpgradeHint();
        InfoLevelText.text = currentDataCapeObtain.Data.name + " <size=36>Lv." + currentDataCapeObtain.Level+ "</size>";

        InfoParent.SetActive(true);
        InfoBtnChangeText.text = LocalizeManager.instance.GetString(51);
        InfoBtnChangeNeedTrollTokenText.text = GetCurrentCapeNeedTrollToken().ToString();
        InfoBtnChangeNeedDiaText.text = needDiaArr[DataObtainCape.Get(currentIndex).Grade].ToString();
        InfoBtnDeleteGainTokenText.text = "+ " + GetCurrentCapeRewardTrollToken().ToString();
        InfoBtnChangeNeedTrollTokenAlertText.text = GetCurrentCapeNeedTrollToken().ToString();
    }
}
