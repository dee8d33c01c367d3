/*
 * Drives the owned-pet screen: a swiper of PetList entries whose index matches the DataObtainPet
 * index, an equip button, an info panel, and single or bulk disassembly. Clean mode copies every
 * swiper entry into a second list in the same order, so one index addresses the swiper entry, its
 * copy and the pet data alike. Every removal keeps the three in step, and bulk removal walks
 * backward. After any change, UpdateInit refreshes the counter and swiper and reapplies the
 * equipped pet to the in-game scene. Each disassembly or equip sends SaveObtainPet to
 * NetworkingManager.
 */
using System.Collections.Generic;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class PetManager : SwiperManagerBase
{
    [SerializeField]
    GameObject InfoParent;
    [SerializeField]
    Button btnInfo;
    [SerializeField]
    Button btnUse;
    [SerializeField]
    Text btnUseText;
    [SerializeField]
    Text countText;
    [SerializeField]
    Image usedPet;
    [SerializeField]
    GameObject deleteConfirmAlert;
    [SerializeField]
    Text InfoLevelText;
    [SerializeField]
    Image InfoSkillIcon;
    [SerializeField]
    Text grade;
    [SerializeField]
    Text InfoBtnDeleteGainTokenText;
    [SerializeField]
    Text InfoPetData;
    static PetManager instance;
    public int selectCountToDisassemble;
    public Canvas canvasDisassemble;
    public Transform listDisassembleRoot;
    /// <summary>
    /// Copies of the swiper entries made by ToggleClean(true), at the same indices as swiperList;
    /// ToggleClean(false) empties it.
    /// </summary>
    List<PetList> petListForClean = new List<PetList>();
    public Transform listRoot;

    #region CleanMode
    public bool isCleanMode;
    public Text priceClearText;
    private int[] needTrollTokenArr = { 5, 10, 25, 50 };
    private int[] rewardTrollTokenArr = { 1, 2, 5, 10 };
    #endregion

    public static PetManager Instance
    {
        get
        {
            return instance;
        }
    }

    public void ToggleClean(bool flag)
    {
        isCleanMode = flag;
        canvasDisassemble.enabled = flag;
        priceClearText.text = "0";
        if(flag)
        {
            for(int i = 0; i < swiperList.Count; i++)
            {
                PetList comPet = swiperList[i].GetComponent<PetList>();
                PetList one = Instantiate(comPet, listDisassembleRoot);
                one.data = comPet.data;
                petListForClean.Add(one);
                // Pets placed in any deck get an inactive copy so they cannot be picked or
                // counted; the copy still fills its slot, which keeps the indices aligned.
                if (DataObtainPet.isMoutingAnyDeck(i))
                {
                    one.gameObject.SetActive(false);
                }
                else
                {
                    one.ToggleClean(flag);
                }
            }
        }
        else
        {
            // Destroys copies from the end so RemoveAt never shifts an entry still to be visited.
            for (int i = petListForClean.Count - 1; i >= 0; i--)
            {
                Destroy(petListForClean[i].gameObject);
                petListForClean.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// A grade of -1 highlights every visible copy; any other value highlights only copies whose
    /// pet has that grade. Existing highlights are never cleared, so filters add up.
    /// </summary>
    public void Filter(int grade)
    {
        if(grade == -1)
        {
            for (int i = 0; i < petListForClean.Count; i++)
            {
                if (petListForClean[i].gameObject.activeInHierarchy)
                {
                    petListForClean[i].ForceSelect(true);
                }
            }
        }
        else
        {
            for (int i = 0; i < petListForClean.Count; i++)
            {
                if (petListForClean[i].gameObject.activeInHierarchy &&
                    petListForClean[i].data.Grade == grade)
                {
                    petListForClean[i].ForceSelect(true);
                }
            }
        }
        
        UpdateTotalPrice();
    }


    /// <summary>
    /// Sums SellToken over highlighted copies, reading the pet data at each copy's index;
    /// highlights at 0 and 2 with tokens 3 and 5 show 8. "N0" adds the current culture's digit
    /// grouping.
    /// </summary>
    public void UpdateTotalPrice()
    {
        int totalPrice = 0;
        for (int i = 0; i < petListForClean.Count; i++)
        {
            if (petListForClean[i].selectImg.enabled)
            {
                totalPrice += DataObtainPet.Get(i).SellToken;
            }
        }
        priceClearText.text = totalPrice.ToString("N0");
    }

    public void DisassembleByClean()
    {
        int totalPrice = 0;
        // Walks backward so that removing index i from the pet data and swiperList leaves the
        // lower indices, still to be checked, where they were.
        for (int i = petListForClean.Count - 1; i >= 0; i--)
        {
            if (petListForClean[i].selectImg.enabled)
            {
                totalPrice += DataObtainPet.Get(i).SellToken;

                DataObtainPet.RemoveAt(i);
                Destroy(swiperList[i].gameObject);

                Destroy(petListForClean[i].gameObject);
                swiperList.RemoveAt(i);
            }
        }
        // When nothing was picked, the screen stays in clean mode and only an alert is shown.
        if (totalPrice == 0)
        {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(275));
            return;
        }
        ToggleClean(false);
        UpdateInit();

        // Keeps the position inside the shrunk list; the Count check below covers the case where
        // every pet was removed.
        currentIndex = Mathf.Clamp(currentIndex, 0, swiperList.Count - 1);
        if (swiperList.Count > 0)
        {
            swiperList[currentIndex].Go();
        }

        // The summed token amount goes in as the second argument, as in Disassemble.
        NetworkingManager.Instance.SaveObtainPet(0, totalPrice, 0, BigInteger.zero, 0, 0, 0);
    }


    /// <summary>
    /// Rebuilds the screen from DataObtainPet: the owned / max counter, the buttons (hidden when
    /// nothing is owned), the equipped pet's sprite or the default one, then a swiper re-init and a
    /// jump to the last entry.
    /// </summary>
    public void UpdateInit()
    {
        DataObtainPet dataObtainPet = DataObtainPet.UsedPet();
        countText.text = DataObtainPet.Count + " / " + DataObtainPet.MaxCount;

        if (DataObtainPet.Count == 0)
        {
            btnInfo.gameObject.SetActive(false);
            btnUse.gameObject.SetActive(false);
        }
        else
        {
            btnInfo.gameObject.SetActive(true);
            btnUse.gameObject.SetActive(true);
        }

        if (DataObtainPet.UsedPet() == null)
        {
            usedPet.sprite = DataPet.NormalSprite;
        }
        else
        {
            usedPet.sprite = DataObtainPet.UsedPet().Data.sprite;
        }

        Init(-1);
        Go(DataObtainPet.Count - 1);
        if (PetIngameManager.instance != null)
        {
            PetIngameManager.instance.Setting();

            // Pet_Gamegi is not restarted here, since its Play starts another looping coroutine on
            // each call.
            if (PetIngameManager.instance.currentPet != null && PetIngameManager.instance.currentPet.GetComponent<Pet_Gamegi>() == null)
            {
                PetIngameManager.instance.currentPet.Play();
            }
        }
    }

    protected void Awake()
    {
        // Only the first PetManager becomes the instance and runs this setup.
        if (instance == null)
        {
            instance = this;
            UpdateInit();
            // Swiper spacing is a sixth of the screen width, with half of it as padding on each
            // side; a width of 1080 gives 180, with paddings of -90 and 90.
            space = Screen.width / 6f;
            paddingLeft = (int)(-space * 0.5f);
            paddingRight = (int)(space * 0.5f);
            Init(DataObtainPet.Count);
            Go(0);
        }
    }

    private void Start()
    {
        if (DataObtainPet.UsedPet() == null)
        {
            usedPet.sprite = DataPet.NormalSprite;
        }
        else
        {
            usedPet.sprite = DataObtainPet.UsedPet().Data.sprite;
        }

        UpdateInit();
    }

    public void GoUsed()
    {
        int home = DataObtainPet.UseIndex;
        if (home != -1)
        {
            Go(home);
        }
    }

    /// <summary>
    /// The button label shows text 18 when the chosen entry is the equipped pet and text 15
    /// otherwise. With no argument, the clamped current entry is used.
    /// </summary>
    protected override void Select(SwiperListBase one = null)
    {
        if (swiperList.Count < 1)
        {
            return;
        }
        int idx = Mathf.Clamp(currentIndex, 0, swiperList.Count - 1);
        if (one == null)
        {
            one = swiperList[idx];
        }
        btnUse.interactable = true;
        btnUseText.color = Color.black;

        if (DataObtainPet.UseIndex == one.index)
        {
            btnUseText.text = LocalizeManager.instance.GetString(18);
        }
        else
        {
            btnUseText.text = LocalizeManager.instance.GetString(15);
        }
    }

    public void SelectCurrentIndex()
    {
        // Acts only while the page named after this object's parent is shown.
        if (!PageManager.Instance.currentPage.name.Equals(transform.parent.name))
        {
            return;
        }

        Select();
    }

    protected override void SwiperListInit(SwiperListBase one, int index)
    {
        one.Init(index);
    }

    /// <summary>
    /// Tapping the equipped pet unequips it, and tapping another pet moves the equip to it. With
    /// pet 2 equipped, current 2 only releases; current 4 releases 2 and equips 4. With none
    /// equipped, beforePetIndex stays -1 and the current pet is equipped.
    /// </summary>
    public void Use()
    {
        if (swiperList.Count <= 0)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(302));
            return;
        }
        DataObtainPet obtain = DataObtainPet.UsedPet();
        int beforePetIndex = -1;
        if (obtain != null)
        {
            beforePetIndex = DataObtainPet.UseIndex;
            DataObtainPet.Release();
            GameManager.Instance.audioRelease.Play();
            // Re-inits the former pet's entry so its equip mark updates.
            swiperList[beforePetIndex].Init(beforePetIndex);
        }

        if (beforePetIndex != currentIndex)
        {
            DataObtainPet.Use(currentIndex);
            GameManager.Instance.audioUse.Play();
        }
        if (DataObtainPet.UsedPet() == null)
        {
            usedPet.sprite = DataPet.NormalSprite;
        }
        else
        {
            usedPet.sprite = DataObtainPet.UsedPet().Data.sprite;
        }
        Select(swiperList[currentIndex]);
        swiperList[currentIndex].Init(currentIndex);
        NetworkingManager.Instance.SaveObtainPet(0, 0, 0, BigInteger.zero, 0, 0, 0);
        if (PetIngameManager.instance != null)
        {
            PetIngameManager.instance.Setting();
            if(PetIngameManager.instance.currentPet != null)
            {
                PetIngameManager.instance.currentPet.Play();
            }
        }
    }

    public void OnClickRemove()
    {
        // Pets placed in any deck cannot be removed; for any other pet the confirm dialog opens.
        if(DataObtainPet.isMoutingAnyDeck(currentIndex))
        {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(303));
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

    void Disassemble()
    {
        // The token value is read before RemoveAt, after which currentIndex points at a different
        // pet.
        int totalPrice = DataObtainPet.Get(currentIndex).SellToken;

        DataObtainPet.RemoveAt(currentIndex);
        Destroy(swiperList[currentIndex].gameObject);
        swiperList.RemoveAt(currentIndex);
        UpdateInit();
        // Steps back to the previous entry: removing 3 lands on 2, and removing 0 stays on 0.
        currentIndex = Mathf.Clamp(currentIndex - 1, 0, swiperList.Count - 1);
        if(swiperList.Count > 0)
        {
            swiperList[currentIndex].Go();
        }
        InfoParent.SetActive(false);

        NetworkingManager.Instance.SaveObtainPet(0, totalPrice, 0, BigInteger.zero, 0, 0, 0);
    }

    public void OpenInfo()
    {
        if (swiperList.Count <= 0)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert("서포터가 없습니다.");
            return;
        }
        GameManager.Instance.audioClick.Play();
        UpdateInfo();
    }

    /// <summary>
    /// Fills the info panel from the pet at currentIndex; the delete button shows "+ " and the
    /// token gain.
    /// </summary>
    void UpdateInfo()
    {
        DataObtainPet obtain = DataObtainPet.Get(currentIndex);
        InfoSkillIcon.sprite = obtain.Data.sprite;
        InfoPetData.text = obtain.Info();
        grade.text = obtain.GradeText();
        grade.color = obtain.GradeColor();
        InfoLevelText.text = obtain.Data.name;
        InfoBtnDeleteGainTokenText.text = "+ " + DataObtainPet.Get(currentIndex).SellToken;

        InfoParent.SetActive(true);
    }
}
