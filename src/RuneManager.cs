/*
 * Keeps the rune catalogue and the player's owned runes in static lists and drives the rune screen
 * built from them. LoadData fills the catalogue from JSON, LoadObtainData reads owned runes from
 * saved text, and SaveData writes them back in that form. Awake creates one RuneList row per owned
 * rune, in list order, so row i stays paired with dataObtainRuneList[i], and adding, mixing and
 * disassembling change both lists at the same index. The screen has a normal mode with single
 * selection and mounting, plus disassemble and mix modes with multi-selection; each mode moves the
 * rows into its own container. Changes to the owned runes or their mounting are handed to
 * RuneEffectManager and saved through NetworkingManager.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class RuneManager : MonoBehaviour
{
    /// <summary>
    /// XOR of the hash codes of every rune read by LoadData and LoadObtainData; CheckHash
    /// recomputes it over the current lists and compares.
    /// </summary>
    static int checksum = 0;
    private static RuneManager instance;
    /// <summary>
    /// Filled in LoadData; sprite i is paired with catalogue entry i.
    /// </summary>
    public static Sprite[] sprites;
    public Canvas canvasDisassemble;
    public Canvas canvasMix;
    public Canvas canvasMixConfirm;

    /// <summary>
    /// Static, so both lists outlive this component; the owned list must be filled before Awake,
    /// which builds rows only from what it holds at that moment.
    /// </summary>
    public static List<DataRune> dataRuneList = new List<DataRune>();
    public static List<DataObtainRune> dataObtainRuneList = new List<DataObtainRune>();
    /// <summary>
    /// One row per owned rune, index-aligned with dataObtainRuneList; every removal uses the same
    /// index in both lists.
    /// </summary>
    List<RuneList> runeList = new List<RuneList>();

    public Transform listRoot;
    public Transform listDisassembleRoot;
    public Transform listMixRoot;
    public RuneList runeListPrefab;

    public Button[] runeTabArray;
    public RuneMounting[] moutingArray;

    public Text priceText;
    public Text priceClearText;

    public Text runeTitleText;
    public Text runeDescText;
    public Text runeTypeText;

    public Button runeDisassembleBtn;
    public Button runeMoutingBtn;
    public Button runeMixBtn;

    public Text mixHint;
    public GameObject btnMix;
    public GameObject btnMixDia;
    public Text mixNeedMaskToken;
    public Text mixNeedDia;
    public Color selectTabColor;

    public GameObject mixAnim;
    public Image[] mixedRunes;
    public Image[] filterTabsForMix;

    /// <summary>
    /// Number of runes picked in mix mode; setting it refreshes the mix buttons, which appear only
    /// at three or more.
    /// </summary>
    int _selectCountToMix = 0;
    public int selectCountToMix
    {
        get
        {
            return _selectCountToMix;
        }
        set
        {
            _selectCountToMix = value;
            UpdateMixBtn();
        }
    }
    private int currentTabIndex = 0;
    /// <summary>
    /// Grade chosen by FilterForMix, -1 until the first filter; it also sets the mix cost and the
    /// grade of the mixed result.
    /// </summary>
    int currentFilterGrade = -1;
    /// <summary>
    /// The single selected row in normal mode; null when nothing is selected, which blocks
    /// mounting.
    /// </summary>
    RuneList currentRuneList = null;
    public bool isClearMode = false;
    public bool isMixMode = false;
    public int priceSum = 0;
    public Image newRuneIcon;
    public Text newRuneName;
    public Text newRuneInfo;
    public Text newRuneGrade;
    public Text newRuneType;


    public static RuneManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// One line per owned rune, in list order, in the form LoadObtainData reads; a null list gives
    /// an empty string.
    /// </summary>
    public static string SaveData
    {
        get
        {
            StringBuilder sb = new StringBuilder();

            if (dataObtainRuneList == null)
                return string.Empty;

            for (int i = 0; i < dataObtainRuneList.Count; ++i)
            {
                sb.Append(dataObtainRuneList[i].ToString());
                sb.AppendLine();
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Refreshes every view that depends on which runes are mounted, then hands the owned list to
    /// RuneEffectManager; call it after any mounting change.
    /// </summary>
    public void UpdateDeck()
    {
        for (int i = 0; i < moutingArray.Length; ++i)
            moutingArray[i].UpdateUi();

        for (int i = 0; i < runeList.Count; ++i)
            runeList[i].UpdateUsed();

        UpdateTotalInfoPanel();
        UpdateMoutinnBtn();

        RuneEffectManager.Instance.SettingMountingData(dataObtainRuneList);
    }

    /// <summary>
    /// Range's upper bound is exclusive, so r runs over 0..Count-1; the catalogue must hold at
    /// least one rune.
    /// </summary>
    public static DataRune GetRandomRune()
    {
        int r = UnityEngine.Random.Range(0, dataRuneList.Count);
        return dataRuneList[r];
    }

    /// <summary>
    /// Currency of the pending mix: set by Mix or Mix_Dia and read when the confirmation runs
    /// MixRunes.
    /// </summary>
    bool isDia = false;

    void Awake()
    {
        // Only the first manager becomes Instance; a later one does not replace it.
        if (instance == null) instance = this;

        foreach (Button tab in runeTabArray)
        {
            // Each tab passes its sibling index to OnClickTab, so tab order in the hierarchy
            // decides which rune type it filters.
            tab.onClick.AddListener(() => OnClickTab(tab));
        }

        // Rows are created in list order, which sets up the index pairing with dataObtainRuneList.
        for (int i = 0; i < dataObtainRuneList.Count; ++i)
        {
            RuneList instance = Instantiate(runeListPrefab, listRoot);
            instance.Init(dataObtainRuneList[i]);
            runeList.Add(instance);
        }

        for (int i = 0; i < moutingArray.Length; ++i)
        {
            moutingArray[i].UpdateUi();
        }

        runeMoutingBtn.onClick.AddListener(OnClickMounting);
        runeDisassembleBtn.onClick.AddListener(() => ToggleClean(true));
        runeMixBtn.onClick.AddListener(() => ToggleMix(true));

        UpdateTotalInfoPanel();
        // Starts with no selection, so the detail texts and prices show their empty state.
        SelectClear();

        RuneEffectManager.Instance.SettingMountingData(dataObtainRuneList);
    }

    /// <summary>
    /// Appends to both lists at the end, keeping the index pairing; in mix mode the new row goes
    /// straight into the mix container.
    /// </summary>
    public void AddRune(DataObtainRune rune)
    {
        RuneList instance = Instantiate(runeListPrefab, listRoot);
        instance.Init(rune);
        runeList.Add(instance);
        dataObtainRuneList.Add(rune);
        if (isMixMode) instance.transform.SetParent(listMixRoot);
    }

    /// <summary>
    /// Tab 0 shows every rune and every slot; tab n shows only runes of type n-1 and dims every
    /// slot but slot n-1. For tab 2, type-1 runes and slot 1 stay at full opacity and the other
    /// slots fade to 0.2.
    /// </summary>
    public void OnClickTab(int index)
    {
        SelectClear();

        // The previous tab is dimmed before currentTabIndex changes, so only the new tab stays at
        // full opacity.
        runeTabArray[currentTabIndex].GetComponent<CanvasGroup>().alpha = 0.5f;
        currentTabIndex = index;
        runeTabArray[currentTabIndex].GetComponent<CanvasGroup>().alpha = 1.0f;

        if (currentTabIndex == 0)
        {
            for (int i = 0; i < runeList.Count; ++i)
                runeList[i].gameObject.SetActive(true);

            for (int i = 0; i < moutingArray.Length; ++i)
                moutingArray[i].GetComponent<CanvasGroup>().alpha = 1.0f;
        }
        else
        {
            for (int i = 0; i < moutingArray.Length; ++i)
            {
                if (i == currentTabIndex - 1)
                    moutingArray[i].GetComponent<CanvasGroup>().alpha = 1.0f;
                else
                    moutingArray[i].GetComponent<CanvasGroup>().alpha = 0.2f;
            }

            for (int i = 0; i < runeList.Count; ++i)
            {
                if (runeList[i].data.type == currentTabIndex - 1)
                    runeList[i].gameObject.SetActive(true);
                else
                    runeList[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnClickTab(Button tab)
    {
        int index = tab.transform.GetSiblingIndex();
        OnClickTab(index);
    }

    /// <summary>
    /// Toggles the selected rune's mount and unmounts every other rune of the same type, so
    /// afterwards at most one rune of that type is mounted.
    /// </summary>
    void OnClickMounting()
    {
        if (currentRuneList == null)
        {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(256)); // 캐릭터를 선택하지 않았습니다.
            return;
        }

        for (int i = 0; i < runeList.Count; ++i)
        {
            if (runeList[i].data.type == currentRuneList.data.type)
            {
                if (runeList[i].data == currentRuneList.data)
                {
                    // -1 marks an unmounted rune: pressing mounts it, and the same press on a
                    // mounted rune unmounts it.
                    if (runeList[i].data.moutingIndex == -1)
                    {
                        currentRuneList.data.SetMountingIndex(true);
                        GameManager.Instance.audioUse.Play();
                    }
                    else
                    {
                        currentRuneList.data.SetMountingIndex(false);
                        GameManager.Instance.audioRelease.Play();
                    }
                }
                else
                {
                    runeList[i].data.SetMountingIndex(false);
                    GameManager.Instance.audioRelease.Play();
                }
            }
        }

        UpdateDeck();

        // Passes zero in every amount argument; only the mount state has changed here.
        NetworkingManager.Instance.SaveObtainRune(0, 0, 0, ScottGarland.BigInteger.zero, 0, 0, 0);
    }
    /// <summary>
    /// Enters or leaves disassemble mode. Resetting to tab 0 first removes any type filter;
    /// entering then hides mounted runes, and leaving shows all rows again under listRoot.
    /// </summary>
    public void ToggleClean(bool flag)
    {
        SelectClear();
        isClearMode = flag;
        canvasDisassemble.enabled = flag;
        OnClickTab(0);
        for (int i = 0; i < runeList.Count; ++i)
        {
            if (flag)
            {
                runeList[i].gameObject.SetActive(!runeList[i].data.isMoutingAnyDeck);
                runeList[i].transform.SetParent(listDisassembleRoot);
            }
            else
            {
                runeList[i].gameObject.SetActive(true);
                runeList[i].transform.SetParent(listRoot);
            }

        }
    }
    /// <summary>
    /// Cost of the pending mix in the chosen currency, fixed when Mix or Mix_Dia opened the
    /// confirmation.
    /// </summary>
    int needGood = 0;
    /// <summary>
    /// Confirmation step: rechecks the balance against needGood before mixing, so Mix or Mix_Dia
    /// must have run first to set isDia and needGood.
    /// </summary>
    public void MixRunes()
    {
        if (isDia)
        {
            if (GameManager.Instance.Cash < needGood)
            {
                GameManager.Instance.Alert(LocalizeManager.instance.GetString(33)); // 보유 다이아가 부족합니다.
                return;
            }
            MixAction();
        }
        else if (!isDia)
        {
            if (GameManager.Instance.TrollToken < needGood)
            {
                GameManager.Instance.Alert(LocalizeManager.instance.GetString(55)); // 보유 마스크 토큰이 부족합니다.
                return;
            }
            MixAction();
        }
    }
    void MixAction()
    {
        int c = 0;
        // Walks backward so RemoveAt does not shift rows not yet visited; each selected rune's
        // sprite goes into the next mixedRunes slot for the animation.
        for (int i = runeList.Count - 1; i >= 0; --i)
        {
            if (runeList[i].selectImg.enabled)
            {
                mixedRunes[c++].sprite = runeList[i].data.sprite;
                dataObtainRuneList.RemoveAt(i);
                Destroy(runeList[i].gameObject);
                runeList.RemoveAt(i);
            }
        }

        // The result is one grade above the filtered grade, capped at 3: filter 1 gives grade 2,
        // and filter 3 gives grade 3.
        int newRuneGrade = Mathf.Min(3, currentFilterGrade + 1);
        DataObtainRune rune = new DataObtainRune(newRuneGrade);
        this.newRuneGrade.text = rune.GradeText();
        this.newRuneGrade.color = rune.GradeColor();
        newRuneIcon.sprite = rune.sprite;
        newRuneInfo.text = rune.info;
        newRuneName.text = rune.name;
        newRuneType.text = rune.TypeText();
        // AddRune appends to both lists and, because mix mode is on, puts the new row in the mix
        // container.
        RuneManager.Instance.AddRune(rune);
        mixAnim.SetActive(true);
        RuneEffectManager.Instance.SettingMountingData(dataObtainRuneList);
        if (isDia)
        {
            // The diamond cost goes in the seventh argument; the token branch uses the sixth.
            NetworkingManager.Instance.SaveObtainRune(0, 0, 0, ScottGarland.BigInteger.zero, 0, 0, needGood);
        }
        else
        {
            NetworkingManager.Instance.SaveObtainRune(0, 0, 0, ScottGarland.BigInteger.zero, 0, needGood, 0);
        }

        // Reapplying the filter lists the remaining runes of this grade, plus the new rune when it
        // has the same grade, as with grade 3.
        SelectClear();
        FilterForMix(currentFilterGrade);
    }

    // 트롤토큰으로 합성
    public void Mix()
    {
        // The token cost depends on the current filter grade; the confirmation opens only when the
        // balance covers it.
        int needToken = DataObtainRune.MixNeedMaskTokenByGrade(currentFilterGrade);
        if (GameManager.Instance.TrollToken < needToken)
        {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(55));
            return;
        }
        isDia = false;
        needGood = needToken;
        canvasMixConfirm.enabled = true;
    }

    // 다이아로 합성
    public void Mix_Dia()
    {
        // Same flow as Mix but priced in diamonds; both only record currency and cost, and the
        // confirmation dialog then triggers MixRunes.
        int needDia = DataObtainRune.MixNeedDiaByGrade(currentFilterGrade);
        if (GameManager.Instance.Cash < needDia)
        {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(33)); // 보유 다이아가 부족합니다.
            return;
        }
        isDia = true;
        needGood = needDia;
        canvasMixConfirm.enabled = true;
    }

    void UpdateMixBtn()
    {
        // Both buttons need at least three selected runes; costs are shown with group separators,
        // so 12000 reads as 12,000 under an English culture.
        btnMix.SetActive(selectCountToMix >= 3);
        btnMixDia.SetActive(selectCountToMix >= 3);
        if (selectCountToMix >= 3)
        {
            mixNeedMaskToken.text = DataObtainRune.MixNeedMaskTokenByGrade(currentFilterGrade).ToString("N0");
            mixNeedDia.text = DataObtainRune.MixNeedDiaByGrade(currentFilterGrade).ToString("N0");
        }
    }

    /// <summary>
    /// Enters or leaves mix mode like ToggleClean, moving rows between listMixRoot and listRoot;
    /// entering opens on the grade 3 filter.
    /// </summary>
    public void ToggleMix(bool flag)
    {
        SelectClear();
        isMixMode = flag;
        canvasMix.enabled = flag;
        OnClickTab(0);
        for (int i = 0; i < runeList.Count; ++i)
        {
            if (flag) runeList[i].transform.SetParent(listMixRoot);
            else runeList[i].transform.SetParent(listRoot);
        }

        if (flag) FilterForMix(3);
    }

    public void MixAnimSkip()
    {
        mixAnim.GetComponent<Animator>().Play("skip");
    }

    /// <summary>
    /// XORs the hash codes of both lists and compares the result with checksum. XOR ignores order,
    /// and two equal hash codes cancel out; a mismatch is only logged.
    /// </summary>
    public void CheckHash()
    {
        int hash = 0;
        for (int i = 0; i < dataRuneList.Count; ++i)
            hash = hash ^ dataRuneList[i].GetHashCode();

        for (int i = 0; i < dataObtainRuneList.Count; ++i)
            hash = hash ^ dataObtainRuneList[i].GetHashCode();

        if (hash != checksum)
        {
            Debug.LogError("UNVALID CHECKSUM");
        }
    }

    /// <summary>
    /// Rebuilds the catalogue from a JSON array, one DataRune per element, with sprite i for
    /// element i; the sprite pack must hold at least as many sprites as there are elements.
    /// </summary>
    public static void LoadData(string text)
    {
        sprites = Resources.LoadAll<Sprite>("runepack");
        // Loading again (back in the loading scene) starts both lists over; the account's runes
        // are read again after this.
        dataRuneList.Clear();
        dataObtainRuneList.Clear();
        checksum = 0;

        List<object> items = MiniJson.Deserialize(text) as List<object>;
        for (int i = 0; i < items.Count; ++i)
        {
            DataRune p = new DataRune(items[i], sprites[i]);
            dataRuneList.Add(p);
            checksum = checksum ^ p.GetHashCode();
        }
    }
    /// <summary>
    /// Reads the saved owned-rune text, one comma-separated line per rune: catalogue index, three
    /// values for DataObtainRune, and optionally mount index and capacity as fields five and six.
    /// Parsing stops at the first empty line, such as the one left by SaveData's final line break.
    /// </summary>
    public static void LoadObtainData(string text)
    {
        if (string.IsNullOrEmpty(text))
            return;

        string[] lines = text.Split('\n');
        for (int k = 0; k < lines.Length; ++k)
        {
            if (string.IsNullOrEmpty(lines[k]))
                return;

            string[] items = lines[k].Split(',');
            int rIndex = int.Parse(items[0]);
            // Folds an out-of-range catalogue index back into range, at most 100 times: with 20
            // catalogue runes, 45 becomes 25 and then 5.
            int guard = 0;
            while (rIndex >= dataRuneList.Count && guard < 100)
            {
                rIndex -= dataRuneList.Count;
                ++guard;
            }

            int moutingIndex = -1;
            int capacity = -1;
            // Lines with more than four fields carry mount index and capacity; shorter lines keep
            // -1 for both.
            if (items.Length > 4)
            {
                moutingIndex = int.Parse(items[4]);
                capacity = int.Parse(items[5]);
            }
            // The float field is parsed with the invariant culture, so it always uses a dot as the
            // decimal separator, whatever the device locale.
            DataObtainRune t = new DataObtainRune(dataRuneList[rIndex], int.Parse(items[1]), float.Parse(items[2], CultureInfo.InvariantCulture), int.Parse(items[3]), moutingIndex, capacity);
            dataObtainRuneList.Add(t);
            checksum = checksum ^ t.GetHashCode();
        }
    }

    /// <summary>
    /// Labels the mount button by the selected rune's state: -1 offers mounting, any other index
    /// offers release.
    /// </summary>
    void UpdateMoutinnBtn()
    {
        if (currentRuneList == null) return;
        if (currentRuneList.data.moutingIndex == -1 || currentRuneList == null)
            runeMoutingBtn.GetComponentInChildren<Text>().text = LocalizeManager.instance.GetString(15); // 장착하기
        else
            runeMoutingBtn.GetComponentInChildren<Text>().text = LocalizeManager.instance.GetString(18); // 해제하기
    }

    /// <summary>
    /// Sums GradePrice over selected rows that are active, so rows hidden by a filter or mode add
    /// nothing; both price labels show the same total.
    /// </summary>
    public void UpdateTotalPrice()
    {
        int price = 0;
        for (int i = 0; i < runeList.Count; ++i)
            if (runeList[i].gameObject.activeInHierarchy && runeList[i].selectImg.enabled)
                price += runeList[i].data.GradePrice();

        priceText.text = price.ToString("N0");
        priceClearText.text = price.ToString("N0");
    }

    /// <summary>
    /// Outside disassemble mode the selected rune must exist and be unmounted; inside it, mounted
    /// rows are already hidden by ToggleClean.
    /// </summary>
    public void Disassemble()
    {
        if (!isClearMode && currentRuneList == null)
        {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(257)); // 분해할 룬을 선택하지 않았습니다.
            return;
        }

        if (!isClearMode && currentRuneList.data.isMoutingAnyDeck)
        {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(258)); // 장착중인 룬은 분해할 수 없습니다.
            return;
        }

        int price = 0;
        // Walks backward for the same reason as MixAction; the activeInHierarchy check limits
        // removal to rows the player can see.
        for (int i = runeList.Count - 1; i >= 0; --i)
            if (runeList[i].selectImg.enabled && runeList[i].gameObject.activeInHierarchy)
            {
                price += runeList[i].data.GradePrice();
                dataObtainRuneList.RemoveAt(i);
                Destroy(runeList[i].gameObject);
                runeList.RemoveAt(i);
            }

        // A zero total is treated as an empty selection, so no save or mode change follows.
        if (price == 0)
        {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(257)); // 분해할 룬을 선택하지 않았습니다.
            return;
        }

        RuneEffectManager.Instance.SettingMountingData(dataObtainRuneList);
        // The earned total goes in the second argument.
        NetworkingManager.Instance.SaveObtainRune(0, price, 0, ScottGarland.BigInteger.zero, 0, 0, 0);
        SelectClear();
        ToggleClean(false);
    }

    /// <summary>
    /// Highlights the grade tab, sets the hint and shows only unmounted runes of that grade; the
    /// selection is cleared first, so a grade change starts with an empty pick.
    /// </summary>
    public void FilterForMix(int grade)
    {
        SelectClear();

        // Skipped while currentFilterGrade is still -1, as on the first call.
        if (currentFilterGrade >= 0)
            filterTabsForMix[currentFilterGrade].color = Color.black;

        currentFilterGrade = grade;
        // Grade 3 has its own hint; lower grades format the message with the result grade
        // (grade+1) and the source grade.
        if (grade == 3)
            mixHint.text = LocalizeManager.instance.GetString(259); // 영웅 등급끼리만 합성할 수 있습니다.
        else
            mixHint.text = string.Format(LocalizeManager.instance.GetString(260), DataBox.GradeText(grade + 1), DataBox.GradeText(grade));

        filterTabsForMix[currentFilterGrade].color = selectTabColor;

        for (int i = 0; i < runeList.Count; ++i)
        {
            runeList[i].gameObject.SetActive((runeList[i].data.grade == grade && !runeList[i].data.isMoutingAnyDeck));
        }
    }

    /// <summary>
    /// Adds unmounted runes to the selection, all of them for -1 or else those of one grade;
    /// existing selections stay, and only visible rows count toward the price.
    /// </summary>
    public void Filter(int grade)
    {
        if (grade == -1)
        {
            for (int i = 0; i < runeList.Count; ++i)
            {
                if (!runeList[i].data.isMoutingAnyDeck)
                    runeList[i].ForceSelect(true);
            }
        }
        else
        {
            for (int i = 0; i < runeList.Count; ++i)
            {
                if (!runeList[i].data.isMoutingAnyDeck && runeList[i].data.grade == grade)
                    runeList[i].ForceSelect(true);
            }
        }

        UpdateTotalPrice();
    }

    /// <summary>
    /// Deselects all rows and resets the detail and price texts; zeroing selectCountToMix also
    /// hides the mix buttons through its setter.
    /// </summary>
    void SelectClear()
    {
        for (int i = 0; i < runeList.Count; ++i)
        {

            runeList[i].ForceSelect(false);
        }

        currentRuneList = null;
        selectCountToMix = 0;
        runeTitleText.text = LocalizeManager.instance.GetString(256); // 캐릭터를 선택하지 않았습니다.
        runeDescText.text = string.Empty;
        runeTypeText.text = string.Empty;
        priceText.text = "0";
        priceClearText.text = "0";

    }
    public ScrollRect contentsRtf;
    /// <summary>
    /// Selects the newest row, the last one appended, and scrolls the list to its bottom-left end;
    /// the list must not be empty.
    /// </summary>
    public void SelectLastRuneList()
    {
        SelectRuneList(runeList[runeList.Count - 1]);
        contentsRtf.normalizedPosition = Vector3.zero;
    }

    /// <summary>
    /// In normal mode selection is single: the previous row is deselected, and the details and
    /// mount button follow the new one. In disassemble and mix modes rows are only marked, so
    /// several can be picked.
    /// </summary>
    public void SelectRuneList(RuneList rl)
    {
        if (!isClearMode && !isMixMode)
        {
            if (currentRuneList != null)
                currentRuneList.Select(false);

            currentRuneList = rl;
            currentRuneList.Select(true);

            runeTitleText.text = currentRuneList.data.name;
            runeDescText.text = currentRuneList.data.info;
            runeTypeText.text = currentRuneList.data.TypeText();
            UpdateMoutinnBtn();
        }
        else
            rl.Select(true);
        UpdateTotalPrice();
    }

    public Text[] totalInfoTextArray;

    /// <summary>
    /// Clears every text, then writes each mounted rune's info into the text at its mount index;
    /// mount indices must stay within totalInfoTextArray.
    /// </summary>
    public void UpdateTotalInfoPanel()
    {
        for (int i = 0; i < totalInfoTextArray.Length; ++i)
        {
            totalInfoTextArray[i].text = string.Empty;
        }

        for (int i = 0; i < runeList.Count; ++i)
        {
            int index = runeList[i].data.moutingIndex;
            if (index >= 0) totalInfoTextArray[index].text = runeList[i].data.info;
        }
    }

    public void TEST_MakeRune()
    {
    }
}
