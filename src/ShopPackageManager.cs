/*
 * Runs a swiper of package shop entries that shows the selected package's local price. OnClickInfo
 * records the current index and fills an info canvas with that package's rewards, booster, gift
 * box and delay. OnClickBuy purchases through IAPManager, and PACKAGE-type items are blocked while
 * their remaining time is not negative.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopPackageManager : SwiperManagerBase {
    public Canvas packageInfoCanvas;
    public Text BtnBuyText;
    public Text BtnInfoBuyText;

    public GameObject giftBox;
    public GameObject coinBooster;
    public GameObject expBooster;

    public Text infoCoinValue;
    public Text infoDiaValue;
    public Text infoMaskTokenValue;
    public Text infoTitle;
    public Text delayInfoText;
    public Image infoIcon;

    public Sprite[] spriteArray;
    /// <summary>
    /// OnClickInfo sets this index. The buy path checks the type of the current swiper package but
    /// purchases the package at this recorded index.
    /// </summary>
    int currentClickIndex;

    public List<Text> remainTimeTextList; 

    List<ShopListForPackage> shopList = new List<ShopListForPackage>();

    ShopListForPackage currentPackage {
        get { return shopList[ currentIndex ]; }
    }

    ShopListForPackage currentClickPackage {
        get { return shopList[ currentClickIndex ]; }
    }

    void Awake() {
        foreach( var c in GetComponentsInChildren<SwiperListBase>() ) {
            swiperList.Add( c );
            shopList.Add( c.GetComponent<ShopListForPackage>() );
        }

        space = Screen.width / 4f;
        paddingLeft = (int)(-space * 0.5f );
        paddingRight = (int)(space * 0.5f );

        Init(-1);
        Go( 0 );
    }

    void Start() {
    }

    protected override void Select( SwiperListBase one ) {
        BtnBuyText.text = IAPManager.GetLocalPriceString( currentPackage.packageId );
    }

    public void OnClickBuy() {
        if( currentPackage.data.type == DataPackage.Type.PACKAGE ) {
            // The purchase goes through only when the remaining seconds are negative. Otherwise it
            // alerts localized string 407.
            if( DataPackage.remainSecondsByStartId( currentClickPackage.data.startAtId ) < 0 ) {
                IAPManager.Instance.BuyProduct_Ralvaren( currentClickPackage.packageId );
            } else {
                GameManager.Instance.Alert( LocalizeManager.instance.GetString( 407 ) );
            }
        } else {
            IAPManager.Instance.BuyProduct_Ralvaren( currentClickPackage.packageId );
        }
    }

    public void OnClickInfo() {
        currentClickIndex = currentIndex;
        packageInfoCanvas.enabled = true;
        BtnInfoBuyText.text = IAPManager.GetLocalPriceString( currentClickPackage.packageId );
        // spriteArray is indexed by swiper position, so its order must follow the order of the
        // child entries.
        infoIcon.sprite = spriteArray[currentClickIndex];
        infoTitle.text = currentClickPackage.data.name;
        infoCoinValue.text = LocalizeManager.GetNumText( (float)currentClickPackage.data.rewardCoin );
        infoDiaValue.text = currentClickPackage.data.rewardCash.ToString("N0");
        infoMaskTokenValue.text = currentClickPackage.data.rewardToken.ToString( "N0" );
        coinBooster.gameObject.SetActive( currentClickPackage.data.booster == DataPackage.Booster.COIN3 );
        expBooster.gameObject.SetActive( currentClickPackage.data.booster == DataPackage.Booster.EXP3 );
        // The gift box sprite and name are read from DataBox even when boxId is -1 and the gift
        // box is hidden.
        giftBox.gameObject.SetActive( currentClickPackage.data.boxId != -1 );
        giftBox.GetComponentInChildren<Image>(true).sprite = DataBox.GetAt( currentClickPackage.data.boxId ).sprite;
        giftBox.GetComponentInChildren<Text>(true).text = DataBox.GetAt( currentClickPackage.data.boxId ).name;
        // A value of 0 seconds means there is no delay text. Any other value is shown as whole
        // days through localized format 408.
        if(currentClickPackage.data.seconds == 0) {
            delayInfoText.text = string.Empty;
        } else {
            delayInfoText.text = string.Format(LocalizeManager.instance.GetString(408), GetDay(currentClickPackage.data.seconds));
        }
    }

    int GetDay(int seconds) {
        // Integer division drops the remainder. For example, 172800 gives 2 and 100000 gives 1.
        return seconds / 86400;
    }
}
