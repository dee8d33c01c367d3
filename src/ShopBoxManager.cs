/*
 * Runs a swiper of box shop entries, built from every child SwiperListBase and its ShopListForBox.
 * Selecting an entry shows its price on the buy button. Buying uses the entry recorded by the last
 * info click and opens the box only if the player has enough cash.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopBoxManager : SwiperManagerBase {
    private static ShopBoxManager instance = null;
    public static ShopBoxManager Instance { get { return instance; } }
    List<ShopListForBox> shopList = new List<ShopListForBox>();

    public Text BtnBuyText;
    public BoxInfo boxInfo;

    int[] boxIdArray = { 5,1,2,3,4 };
    /// <summary>
    /// This is set only by OnClickInfo, so OpenBoxByCash buys the entry whose info was last opened.
    /// Before any info click, that is entry 0.
    /// </summary>
    int currentClickIndex;

    void Awake() {
        if(instance == null) {
            instance = this;
        }
        foreach(var c in GetComponentsInChildren<SwiperListBase>()) {
            swiperList.Add(c);
            shopList.Add(c.GetComponent<ShopListForBox>());
        }

        // Spacing is a quarter of the screen width. For example, 1080 px gives a space of 270 and
        // paddings of -135 and 135.
        space = Screen.width / 4f;
        paddingLeft = (int)(-space * 0.5f );
        paddingRight = (int)(space * 0.5f );

        Init(-1);
        Go(0);
    }

    /// <summary>
    /// Swiper index 0 maps to RUNE, indexes 1 to 3 map to MASK, and any higher index maps to PET.
    /// </summary>
    DataBox.RewardType GetRewardType() {
        if(currentIndex < 1) {
            return DataBox.RewardType.RUNE;
        } else if(currentIndex < 4) {
            return DataBox.RewardType.MASK;
        }
        return DataBox.RewardType.PET;
    }

    protected override void Select(SwiperListBase one) {
        BtnBuyText.text = shopList[currentIndex].data.price.ToString("N0");
    }

    public void OnClickBuy() {
        OpenBoxByCash();
    }

    public void OpenBoxByCash() {
        DataObtainBox v = DataObtainBox.AddByCash(shopList[currentClickIndex].boxId);
        // If cash is below the box's cash price, this plays the cancel sound and alerts localized
        // string 33 instead of opening the box.
        if(GameManager.Instance.Cash < v.PriceForCash) {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(33));
            return;
        }
        ObtainMaskManager.Instance.Open(v, false);
    }

    public void OnClickInfo() {
        currentClickIndex = currentIndex;
        boxInfo.SetForShop(shopList[currentIndex].data);
    }
}
