/*
 * Runs a swiper of diamond products built from every child SwiperListBase. The buy button's price
 * text and the purchase are both keyed directly by the swiper index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopDiaManager : SwiperManagerBase {
    public Text BtnBuyText;

    void Awake() {
        foreach(var c in GetComponentsInChildren<SwiperListBase>()) {
            swiperList.Add(c);
        }

        space = Screen.width / 4f;
        paddingLeft = (int)(-space * 0.5f );
        paddingRight = (int)(space * 0.5f );

        Init(-1);
        Go(0);
    }

    /// <summary>
    /// The swiper index doubles as the product index passed to IAPManager.
    /// </summary>
    protected override void Select(SwiperListBase one) {
        BtnBuyText.text = IAPManager.GetLocalPriceString(currentIndex);
    }

    public void OnClickBuy() {
        IAPManager.Instance.BuyProduct_Ralvaren(currentIndex);
    }
}
