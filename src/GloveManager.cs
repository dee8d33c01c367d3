/*
 * Drives a swipeable list of owned gloves. It shows the owned count and the equipped glove, and
 * lets the player equip a glove, upgrade it with coins, reroll its option with troll tokens or
 * diamonds, and break gloves down for troll tokens, either one at a time or in bulk through a
 * clean mode. Every action works on DataObtainGlove by index and then re-initialises or destroys
 * the swiper entry at that same index. On success, each action ends with
 * NetworkingManager.SaveObtainGloveAndBox carrying the currency change. Indices in swiperList, the
 * clean-mode clones and DataObtainGlove must stay aligned, which is why bulk removals walk from
 * the back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ScottGarland;
using System;

/// <summary>
/// Relies on swiperList, currentIndex, space, padding, Init and Go from SwiperManagerBase. Index i
/// in swiperList is treated as the same glove as DataObtainGlove.Get(i).
/// </summary>
public class GloveManager : SwiperManagerBase
{
    #region SerializeFields
    [SerializeField]
    private Button btnBuy;
    [SerializeField]
    private Text btnBuyText;
    [SerializeField]
    private Text btnBuyNeedCoinText;
    [SerializeField]
    private Button btnUse;
    [SerializeField]
    private Text btnUseText;
    [SerializeField]
    private Button btnInfo;
    [SerializeField]
    private Text hint;

    [SerializeField]
    private GameObject InfoParent;

    [SerializeField]
    private Button InfoBtnBuy;
    [SerializeField]
    private Text InfoBtnBuyText;
    [SerializeField]
    private Text InfoBtnBuyNeedCoinText;
    [SerializeField]
    private Text InfoBtnDeleteGainTokenText;
    [SerializeField]
    private Text InfoBtnChangeText;
    [SerializeField]
    private Text InfoBtnChangeNeedTrollTokenText;
    [SerializeField]
    private Text InfoBtnChangeNeedDiaText;
    [SerializeField]
    private Text InfoBtnChangeNeedTrollTokenAlertText;
    [SerializeField]
    private GameObject changeOptionConfirmAlert;

    [SerializeField]
    private Text InfoLevelText;
    [SerializeField]
    private Text InfoSkillData;
    [SerializeField]
    private Text InfoSkillDistinctData;
    [SerializeField]
    private Text InfoChallengeLevel;
    [SerializeField]
    private Image InfoLockMark;
    [SerializeField]
    private Image InfoSkillIcon;
    [SerializeField]
    private Text grade;

    [SerializeField]
    private GameObject deleteConfirmAlert;

    [SerializeField]
    private Text countText;
    [SerializeField]
    private Image usedGlove;
    #endregion

    /// <summary>
    /// Assigned only by the first Awake. A later instance leaves it unchanged and skips its own
    /// setup.
    /// </summary>
    private static GloveManager instance;
    public static GloveManager Instance {        
        get {  return instance;            
        }
    }

    public int selectCountToDisassemble;
    
    public Canvas canvasDisassemble;
    public Transform listDisassembleRoot;
    /// <summary>
    /// Holds one clone per swiper entry, in the same order, but only while clean mode is on. It is
    /// empty otherwise.
    /// </summary>
    private List<GloveList> gloveListForClean = new List<GloveList>();
    public Transform listRoot;

    public bool isCleanMode;
    public Text priceClearText;

    private bool isTrollToken;
    /// <summary>
    /// The three tables are indexed by glove Grade and have five entries, so grades 0 to 4 are the
    /// valid range.
    /// </summary>
    private int[] needDiaArr = new int[] { 20,40,80,150,150 };
    private int[] needTrollTokenArr = new int[] { 5, 10, 25, 50, 50 };
    private int[] rewardTrollTokenArr = new int[] { 1, 2, 5, 25, 100 };

    /// <summary>
    /// Swiping is paused while the info panel is open or clean mode is active.
    /// </summary>
    protected override void Update()
    {
        if(InfoParent.activeInHierarchy)
        {
            return;
        }
        if(isCleanMode)
        {
            return;
        }
        base.Update();
    }

    public void ToggleClean(bool flag)
    {
        isCleanMode = flag;
        canvasDisassemble.enabled = flag;

        //Update total price
        priceClearText.text = "0";

        if (flag)
        {
            // A clone is made for every glove, including ones mounted on a deck, so that clone i
            // still matches DataObtainGlove index i. Mounted gloves are hidden rather than
            // skipped.
            for (int i = 0; i < swiperList.Count; i++)
            {
                GloveList target = swiperList[i].GetComponent<GloveList>();
                GloveList clone = Instantiate(target, listDisassembleRoot);
                clone.data = target.data;
                gloveListForClean.Add(clone);

                if (DataObtainGlove.isMoutingAnyDeck(i))
                {
                    clone.gameObject.SetActive(false);
                }
                else
                {
                    clone.ToggleClean(true);
                }
                
            }
        }
        else
        {
            // Walks backwards so that RemoveAt does not shift the indices still to be visited.
            for (int i = gloveListForClean.Count -1; i >=0; i--)
            {
                Destroy(gloveListForClean[i].gameObject);
                gloveListForClean.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Only adds selections and never clears any. A grade of -1 selects every visible clone; any
    /// other value selects visible clones of that grade. Hidden, deck-mounted clones are never
    /// selected because they are not active.
    /// </summary>
    public void Filter(int grade)
    {
        if (grade == -1)
        {
            for (int i = 0; i < gloveListForClean.Count; i++)
            {
                if (gloveListForClean[i].gameObject.activeInHierarchy)
                    gloveListForClean[i].ForceSelect(true);
            }
            
        }
        else
        {
            for (int i = 0; i < gloveListForClean.Count; i++)
            {
                if (gloveListForClean[i].gameObject.activeInHierarchy)
                {
                    if (gloveListForClean[i].data.Grade == grade)
                        gloveListForClean[i].ForceSelect(true);
                }
            }
        }
        UpdateTotalPrice();
    }

    public void UpdateTotalPrice()
    {
        int priceSum = 0;
        // Relies on clone index i matching DataObtainGlove index i, since the reward is looked up
        // by that index.
        for (int i = 0; i < gloveListForClean.Count; i++)
        {
            if (gloveListForClean[i].selectImg.enabled == true)
            {
                priceSum += GetCurrentGloveRewardTrollToken(i);
            }
        }
        priceClearText.text = priceSum.ToString("N0");
    }

    public void DisassembleByClean()
    {
        int rewardTrollTokenSum = 0;
        // Runs from the back because DataObtainGlove and swiperList are shortened with RemoveAt
        // inside the loop. Going forward would make later indices point at the wrong glove.
        for (int i = gloveListForClean.Count -1; i >= 0; i--)
        {
            if (gloveListForClean[i].selectImg.enabled == true)
            {
                rewardTrollTokenSum += GetCurrentGloveRewardTrollToken(i);
                DataObtainGlove.RemoveAt(i);
                Destroy(swiperList[i].gameObject);
                Destroy(gloveListForClean[i].gameObject);
                swiperList.RemoveAt(i);
            }
        }

        // The sum stays 0 when nothing was selected. In that case an alert is shown and clean mode
        // stays open.
        if(rewardTrollTokenSum == 0)
        {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(456));
            return;
        }

        //At last
        ToggleClean(false);

        
        UpdateInit();
        // After removals, currentIndex may point past the end, so it is pulled back into range.
        // The Count check below covers the empty list.
        currentIndex = Mathf.Clamp(currentIndex, 0, swiperList.Count - 1);
        if (swiperList.Count > 0)
        {
            swiperList[currentIndex].Go();
        }

        // Elsewhere this save call carries the coin cost in the fifth slot and the token and
        // diamond costs in the sixth and seventh. Here only the token reward in the second slot is
        // set.
        NetworkingManager.Instance.SaveObtainGloveAndBox(0, rewardTrollTokenSum, 0, BigInteger.zero, 0, 0, 0);
    }

    /// <summary>
    /// With no gloves, only the hint is shown and the buy, info and use buttons are hidden. The
    /// equipped-glove image falls back to DataGlove.NormalSprite when nothing is equipped.
    /// </summary>
    public void UpdateInit()
    {
        DataObtainGlove used = DataObtainGlove.UsedGlove();
        if (DataObtainGlove.Count == 0)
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
        if(used != null)
        {
            usedGlove.sprite = used.Data.sprite;
        }else{
            usedGlove.sprite = DataGlove.NormalSprite;
        }

        countText.text = DataObtainGlove.Count + " / " + DataObtainGlove.MaxCount;
        
        Init(-1);
    }

    protected void Awake()
    {
        if (instance == null)
        {
            instance = this;

            UpdateInit();
            
            // The slot spacing is a sixth of the screen width, with half a slot of padding on each
            // side. For a width of 1080, space is 180, paddingLeft is -90 and paddingRight is 90.
            space = UnityEngine.Screen.width / 6f;

            paddingLeft = (int)(-space * 0.5f);
            paddingRight = (int)(space * 0.5f);

            Init(DataObtainGlove.Count);
            Go(0);

        }           
    }

    /// <summary>
    /// A UseIndex of -1 means no glove is equipped, so the view stays where it is.
    /// </summary>
    public void GoUsed()
    {
        int target = DataObtainGlove.UseIndex;
        if (target != -1)
            Go(target);
    }

    /// <summary>
    /// currentIndex is clamped before use so a stale index cannot read past the list. The use
    /// button shows string 18 when this entry is the equipped one and string 15 otherwise.
    /// </summary>
    protected override void Select(SwiperListBase one = null)
    {
        if (swiperList.Count < 1)
        {
            return;
        }
        btnUse.interactable = true;
        btnUseText.color = Color.black;
        
        int target = Mathf.Clamp(currentIndex, 0, swiperList.Count - 1);

        if(one == null)
        {
            one = swiperList[target];
        }
        if (DataObtainGlove.UseIndex == one.index)
        {
            btnUseText.text = LocalizeManager.instance.GetString(18);
        }
        else
        {
            btnUseText.text = LocalizeManager.instance.GetString(15);
        }
        btnBuyText.text = LocalizeManager.instance.GetString(17);
        btnBuyNeedCoinText.text = LocalizeManager.GetNumText(DataObtainGlove.Get(target).NeedCoin);
        UpdateUiLevelFull();        
    }

    public void SelectCurrentIndex()
    {
        // Ignored unless the page manager's current page is this object's parent, so refreshes for
        // a hidden page do nothing.
        if (PageManager.Instance.currentPage.name != this.transform.parent.name)
        {
            return;
        }
        Select();
    }

    /// <summary>
    /// At max level, both upgrade buttons, on the main view and in the info panel, are hidden.
    /// </summary>
    private void UpdateUiLevelFull()
    {        
        int target = Mathf.Clamp(currentIndex, 0, swiperList.Count - 1);
        if (DataObtainGlove.Get(target).isMaxLevel)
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
    /// Acts as a toggle. Equipped 2 with current 2 releases glove 2 and equips nothing. Equipped 2
    /// with current 4 releases 2 and equips 4. With nothing equipped, oldIndex stays -1, so the
    /// current glove is equipped.
    /// </summary>
    public void Use()
    {        
        DataObtainGlove target = DataObtainGlove.UsedGlove();
        int oldIndex = -1;
        if (target != null)
        {            
            oldIndex = DataObtainGlove.UseIndex;
            DataObtainGlove.Release();            
            GameManager.Instance.audioRelease.Play();
            // The old entry is re-initialised so its equipped look is cleared.
            swiperList[oldIndex].Init(oldIndex);
            usedGlove.sprite = DataGlove.NormalSprite;
        }

        //Wear glove
        if (oldIndex != currentIndex)
        {
            DataObtainGlove.Use(currentIndex);
            usedGlove.sprite = DataObtainGlove.UsedGlove().Data.sprite;
            GameManager.Instance.audioUse.Play();
        }

        Select(swiperList[currentIndex]);
        swiperList[currentIndex].Init(currentIndex);

        NetworkingManager.Instance.SaveObtainGloveAndBox(0, 0, 0, BigInteger.zero, 0, 0, 0);
    }


    /// <summary>
    /// Gloves mounted on a deck cannot be removed. An alert is shown instead of the delete
    /// confirmation.
    /// </summary>
    public void OnClickRemove()
    {
        if (DataObtainGlove.isMoutingAnyDeck(currentIndex))
        {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(473));
        }
        else
        {
            deleteConfirmAlert.SetActive(true);
        }
    }
    public void OnClickDisassembleConfirm()
    {
        Disassemble();
    }
    public void OnClickChangeOptionConfirm()
    {
        ChangeOption();
    }
    /// <summary>
    /// The reward is read before RemoveAt because it depends on the glove still being at
    /// currentIndex.
    /// </summary>
    private void Disassemble()
    {
        int rewardTrollToken = GetCurrentGloveRewardTrollToken();


        DataObtainGlove.RemoveAt(currentIndex);
        Destroy(swiperList[currentIndex].gameObject);
        swiperList.RemoveAt(currentIndex);

        UpdateInit();
        // Moves the view one entry back after removal. Removing index 0 gives Clamp(-1, ...) = 0.
        currentIndex = Mathf.Clamp(currentIndex - 1, 0, swiperList.Count - 1);

        if (swiperList.Count > 0)
        {
            swiperList[currentIndex].Go();
        }
        InfoParent.SetActive(false);
        NetworkingManager.Instance.SaveObtainGloveAndBox(0, rewardTrollToken, 0, BigInteger.zero, 0,0, 0);
    }

    /// <summary>
    /// isTrollToken, set earlier by ChangeOptionBtn or ChangeOptionBtn_Dia, chooses the currency.
    /// The balance is checked again here, at confirm time, and not only when the dialog opened.
    /// </summary>
    private void ChangeOption()
    {
        int needTrollToken = 0;
        int needDia = 0;
        if (isTrollToken == true)
        {
            if (GameManager.Instance.TrollToken < GetCurrentGloveNeedTrollToken())
            {
                GameManager.Instance.audioCancel.Play();
                GameManager.Instance.Alert(LocalizeManager.instance.GetString(55));
                return;
            }
            else
            {
                needTrollToken = GetCurrentGloveNeedTrollToken();
            }
        }
        else
        {
            if (GameManager.Instance.Cash < needDiaArr[DataObtainGlove.Get(currentIndex).Grade])
            {
                GameManager.Instance.audioCancel.Play();
                GameManager.Instance.Alert(LocalizeManager.instance.GetString(33));
                return;
            }
            else
            {
                needDia = needDiaArr[DataObtainGlove.Get(currentIndex).Grade];
            }
        }

        GameManager.Instance.audioCoin.Play();
        DataObtainGlove.ChangeOptionAt(currentIndex);
        swiperList[currentIndex].Init(currentIndex);

        // Only the spent currency is non-zero. needTrollToken and needDia stay 0 for the currency
        // that was not chosen.
        NetworkingManager.Instance.SaveObtainGloveAndBox(0, 0, 0, BigInteger.zero, 0, needTrollToken, needDia);
        changeOptionConfirmAlert.SetActive(false);
        UpdateInfo();
    }

    /// <summary>
    /// The coin check comes before the max-level check, so a player short on coins sees the coin
    /// alert even at max level. UpdateInfo runs in every branch, which also opens the info panel.
    /// </summary>
    public void ButAndUpgrade()
    {
        long needCoin = DataObtainGlove.Get(currentIndex).NeedCoin;        

        if (GameManager.Instance.Coin < needCoin)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(20));
        }
        else if (DataObtainGlove.Get(currentIndex).isMaxLevel)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(21));
        }
        else
        {
            GameManager.Instance.audioCoin.Play();
            DataObtainGlove.UpgradeAt(currentIndex);
            swiperList[currentIndex].Init(currentIndex);

            NetworkingManager.Instance.SaveObtainGloveAndBox(0, 0, 0, BigInteger.zero, needCoin, 0, 0);
        }

        UpdateInfo();
    }

    /// <summary>
    /// Records the token path in isTrollToken for ChangeOption, then opens the confirmation.
    /// UpdateInfo runs in both branches.
    /// </summary>
    public void ChangeOptionBtn()
    {        
        int needTrollToken = GetCurrentGloveNeedTrollToken();
        if(GameManager.Instance.TrollToken < needTrollToken)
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

    public void ChangeOptionBtn_Dia()
    {
        
        int needDia = needDiaArr[DataObtainGlove.Get(currentIndex).Grade];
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
    public void OpenInfo()
    {
        GameManager.Instance.audioClick.Play();
        UpdateInfo();
    }

    /// <summary>
    /// The base cost grows 10% per level and is capped at 10000. Grade 2 at level 3 gives 25 × 1.3
    /// = 32.5, truncated to 32.
    /// </summary>
    private int GetNeedTrollToken(int grade, int level)
    {        
        return Mathf.Clamp((int)(needTrollTokenArr[grade] * (1f + (0.1f * level))),0, 10000);
    }

    /// <summary>
    /// Uses the same scaling as the cost, but with the reward table. Grade 4 at level 10 gives 100
    /// × 2.0 = 200.
    /// </summary>
    private int GetRewardTrollToken(int grade, int level)
    {        
        return Mathf.Clamp((int)(rewardTrollTokenArr[grade] * (1f + (0.1f * level))),0,10000);
    }

    private int GetCurrentGloveNeedTrollToken()
    {
        int grade = DataObtainGlove.Get(currentIndex).Grade;       
        // The level used for pricing comes from Data.GetGloveLevel applied to DistinctValue and
        // Level, not from the raw Level alone.
        int level = DataObtainGlove.Get(currentIndex).Data.GetGloveLevel(DataObtainGlove.Get(currentIndex).DistinctValue, DataObtainGlove.Get(currentIndex).Level);
        return GetNeedTrollToken(grade, level);
    }

    private int GetCurrentGloveRewardTrollToken(int index)
    {
        int grade = DataObtainGlove.Get(index).Grade;        
        int level = DataObtainGlove.Get(index).Data.GetGloveLevel(DataObtainGlove.Get(index).DistinctValue, DataObtainGlove.Get(index).Level);
        // Repeats the GetRewardTrollToken formula inline, so both must change together to keep
        // single and bulk rewards equal.
        return Mathf.Clamp((int)(rewardTrollTokenArr[grade] * (1f + (0.1f * level))),0, 10000);
        
    }

    private int GetCurrentGloveRewardTrollToken()
    {
        return GetCurrentGloveRewardTrollToken(currentIndex);
    }

    /// <summary>
    /// Fills the info panel from the glove at currentIndex and then makes it visible. That
    /// visibility is what pauses swiping in Update.
    /// </summary>
    private void UpdateInfo()
    {
        DataObtainGlove target = DataObtainGlove.Get(currentIndex);

        btnBuyNeedCoinText.text = LocalizeManager.GetNumText(target.NeedCoin);
        InfoBtnBuyNeedCoinText.text = LocalizeManager.GetNumText(target.NeedCoin);


        InfoSkillIcon.sprite = target.Data.sprite;

        InfoSkillDistinctData.text = target.DistinceInfo();  
        
        
        InfoSkillData.text = target.Info();

        // A negative ChallengeLevel leaves the line blank.
        if (target.ChallengeLevel >= 0)
        {
            InfoChallengeLevel.text = string.Format(LocalizeManager.instance.GetString(237), target.ChallengeLevel);
        }else{
            InfoChallengeLevel.text = string.Empty;
        }

        grade.text = target.GradeText();
        grade.color = target.GradeColor();        

        UpdateUiLevelFull();

        InfoBtnBuyText.text = target.UpgradeHint();

        // The rich-text size tag shrinks only the level part of the heading.
        InfoLevelText.text = target.Data.name + " <size=36>Lv." + target.Level + "</size>";
        

        InfoParent.SetActive(true);

        //Glove change
        InfoBtnChangeText.text = LocalizeManager.instance.GetString(51);
        // The same token cost is written both on the info button and in the confirmation alert
        // text.
        InfoBtnChangeNeedTrollTokenText.text = GetCurrentGloveNeedTrollToken().ToString();
        InfoBtnChangeNeedDiaText.text = needDiaArr[DataObtainGlove.Get(currentIndex).Grade].ToString();
        InfoBtnDeleteGainTokenText.text = "+ " + GetCurrentGloveRewardTrollToken().ToString();

        InfoBtnChangeNeedTrollTokenAlertText.text = GetCurrentGloveNeedTrollToken().ToString();
    }
}
