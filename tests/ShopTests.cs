using static Setup;
using System.Reflection;
using Example;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The diamond and package shops (in-app purchase), boost timers, ads and the get-diamonds canvas.</summary>
public class ShopTests
{
    /// <summary>Server seconds (UserEndpoints' clock) this far from now.</summary>
    static string Later(int seconds) => (UserEndpoints.Unix(GameHost.Server.Now) + seconds).ToString();

    /// <summary>As the shop's buttons: centre the card, (open its info,) buy; with the store and payment server paying or not.</summary>
    static void Buy(GameHost host, string page, int card, bool paid)
    {
        GameHost.Call("PageManager.Select", page);
        GameHost.Call(page + "Manager.Go", card.ToString());
        if (page == "ShopPackage") GameHost.Call("ShopPackageManager.OnClickInfo");
        // The store controller is static: one from an earlier test's start would answer a destroyed IAPManager.
        typeof(IAPManager).GetField("storeController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        IAPManager.Instance.InitializePurchasing();
        UnityPurchasing.testPays = GameHost.Server.paymentPays = paid;
        try
        {
            GameHost.Call(page + "Manager.OnClickBuy");
            host.Run(1);
        }
        finally { UnityPurchasing.testPays = GameHost.Server.paymentPays = false; }
    }

    [Fact]
    public void ShopsShowTheirCardsAndPackageInfoItsRewards()
    {
        var host = Setup.Menu();
        GameHost.Call("PageManager.Select", "ShopDia");
        var texts = host.Texts();
        foreach (var name in new[] { "Gems S", "Gems M", "Gems L", "Gems XL", "Gems XXL", "Gems Max" })
            Assert.Contains("textName: " + name, texts);
        // The store's price of the card in view, from data/prices.txt.
        GameHost.Call("ShopDiaManager.Go", "3");
        Assert.Equal("₩11,000", GameHost.Find<ShopDiaManager>().BtnBuyText.text);

        GameHost.Call("PageManager.Select", "ShopPackage");
        GameHost.Call("ShopPackageManager.OnClickInfo");
        texts = host.Texts();
        Assert.Equal("₩5,500", GameHost.Find<ShopPackageManager>().BtnInfoBuyText.text);
        foreach (var t in new[] { "infoTitle: Starter Pack", "infoDiaValue: 300", "infoMaskTokenValue: 100", "giftBoxName: Mask Box", "delayInfoText: Lasts 1 days" })
            Assert.Contains(t, texts);
        // Coin x3: no gift box, the coin booster, a week.
        GameHost.Call("ShopPackageManager.Go", "3");
        GameHost.Call("ShopPackageManager.OnClickInfo");
        var shop = GameHost.Find<ShopPackageManager>();
        Assert.True(shop.coinBooster.activeSelf);
        Assert.False(shop.expBooster.activeSelf || shop.giftBox.activeSelf);
        Assert.Equal("Lasts 7 days", shop.delayInfoText.text);
    }

    [Fact]
    public void UnpaidPurchaseIsRefusedAndGivesNothing()
    {
        var host = Setup.Menu(Fields("cash", "50"));
        Buy(host, "ShopDia", 2, false);
        Assert.False(GameManager.Instance.purchaseLoadingPanelObj.activeSelf);
        // A store that pays is not enough: the payment server must verify the purchase.
        UnityPurchasing.testPays = true;
        GameHost.Call("ShopDiaManager.OnClickBuy");
        host.Run(1);
        Assert.Equal(50, GameManager.Instance.Cash);
        Assert.Equal("50", Setup.Account()["cash"]);
        Assert.Equal("0", Setup.Account()["buy_cash"]);
        // Rewarding directly, with no verified purchase, is refused by the server.
        GameHost.Call("IAPManager.PushReward", "5");
        host.Run(1);
        Assert.Equal("no verified purchase", GameManager.Instance.alertText.text);
        Assert.Equal("50", Setup.Account()["cash"]);
        Assert.Equal("0", Setup.Account()["buy_cash"]);
    }

    [Fact]
    public void PaidDiamondsAreGivenAndSaved()
    {
        var host = Setup.Menu(Fields("cash", "50"));
        Buy(host, "ShopDia", 1, true);
        Assert.Equal(350, GameManager.Instance.Cash);
        Assert.Equal("350", Setup.Account()["cash"]);
        Assert.Equal(1, GoogleAdsManager.buyCash);
        Assert.False(GameManager.Instance.purchaseLoadingPanelObj.activeSelf);
    }

    [Fact]
    public void PaidPackageGivesItsRewardsAndGiftBoxAndStartsItsTimer()
    {
        var host = Setup.Menu();
        Buy(host, "ShopPackage", 0, true);
        var acc = Setup.Account();
        // Starter Pack: 10000 coins, 300 diamonds, 100 tokens, a Mask Box (10 tokens; a bought box has no coins), a day on slot 1.
        Assert.Equal("300", acc["cash"]);
        Assert.Equal("10200", acc["coin"]);
        Assert.Equal("115", acc["maskToken"]);
        Assert.Equal(1, DataObtainMask.Count);
        Assert.Single(acc["obtain_mask_data"].Split('\n', StringSplitOptions.RemoveEmptyEntries));
        Assert.InRange(DataPackage.remainSecondsByStartId(1), 86390, 86400);
        Assert.Equal(Later(86400), acc["package_end_1"]);

        // Still running: alert 407 and no purchase.
        Buy(host, "ShopPackage", 0, true);
        Assert.Equal(LocalizeManager.instance.GetString(407), GameManager.Instance.alertText.text);
        Assert.Equal("300", Setup.Account()["cash"]);
    }

    [Fact]
    public void RunningBoostsShowTheirTimeAndMultiplyAStagesCoinsAndExp()
    {
        var host = Setup.Menu(Fields("package_end_4", Later(3600), "package_end_6", Later(7200)));
        var boost = GameHost.Find<BoostManager>();
        Assert.True(boost.coinBoostObj.activeSelf);
        Assert.StartsWith("00:59:", boost.coinBoostText.text);
        Assert.StartsWith("01:59:", boost.expBoostText.text);
        GameHost.Call("GameManager.StartStory");
        host.Run(5);
        GameHost.Call("TimeattackManager.PlayStart");
        GameHost.Call("TimeattackManager.Clear");
        host.Run(1);
        // The first stage gives 100 coins and 10 exp without boosts.
        Assert.Contains("uiCoin: 300", host.Texts());
        Assert.Equal("30", Setup.Account()["exp_string"]);
    }

    [Fact]
    public void DiamondAdPaysWithinItsWaitAndDailyCount()
    {
        var host = Setup.Menu(Fields("cash", "0"));
        GameHost.Call("GetDiaCanvas.ShowAds");
        host.Run(1);
        GameHost.Call("GetDiaCanvas.ShowAds");
        host.Run(1);
        Assert.Equal(10, GameManager.Instance.Cash);
        Assert.Equal(1, UnityAdsController.showCount);
        Assert.InRange(UnityAdsController.remainSecondsRewardDia, 290, 300);

        // The wait is over on both clocks; then the day's count is reached.
        var now = GameHost.Server.Now.AddSeconds(301);
        GameHost.Server.Clock = () => now;
        host.Run(301);
        Setup.Account()["ads_today_show_count"] = "10";
        GameHost.Call("GetDiaCanvas.ShowAds");
        host.Run(1);
        Assert.Equal("no more ads today", GameManager.Instance.alertText.text);
        Assert.Equal("10", Setup.Account()["cash"]);
    }

    [Fact]
    public void BoostAdStartsTheTenMinuteExpBoost()
    {
        var host = Setup.Menu();
        Assert.False(UnityAdsController.IsAdsBoost);
        GameHost.Call("AdsBoostIcon.ShowAds");
        host.Run(2);
        Assert.True(UnityAdsController.IsAdsBoost);
        Assert.StartsWith("09:5", GameHost.Find<AdsBoostIcon>().text.text);
        Assert.False(GameHost.Find<AdsBoostIcon>().btn.interactable);
        Assert.Equal(Later(600), Setup.Account()["boost_end"]);
    }

    [Fact]
    public void SnsShareIsCountedAndPaysOnce()
    {
        var host = Setup.Menu(Fields("cash", "0"));
        var canvas = GameHost.Find<GetDiaCanvas>();
        Assert.True(canvas.snsBtnObj.activeSelf);
        GameHost.Call("GetDiaCanvas.ShareSns");
        host.Run(1);
        GameHost.Call("GetDiaCanvas.ShareSns");
        host.Run(1);
        Assert.Equal(50, GameManager.Instance.Cash);
        Assert.Equal(2, GameManager.Instance.snsSharedCount);
        Assert.Equal("2", Setup.Account()["sns_share_count"]);
        Assert.False(canvas.snsBtnObj.activeSelf);
    }

    /// <summary>The match ends that showed an interstitial among the next ten (a shown one is replaced).</summary>
    static List<int> Interstitials()
    {
        var ads = GameHost.Find<GoogleAdsManager>();
        var shown = new List<int>();
        for (int i = 0; i < 10; i++)
        {
            var before = ads.interstitialAd;
            ads.ShowInterstitialAd();
            if (ads.interstitialAd != before) shown.Add(i);
        }
        return shown;
    }

    [Fact]
    public void InterstitialEveryFifthMatchEndUnlessDiamondsWereBought()
    {
        Setup.Menu();
        var shown = Interstitials();
        Assert.Equal(2, shown.Count);
        Assert.Equal(5, shown[1] - shown[0]);
        Setup.Menu(Fields("buy_cash", "1"));
        Assert.Empty(Interstitials());
    }
}
