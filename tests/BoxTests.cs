/*
 * Drives the box shop and the mail list through the calls their buttons make, then checks the
 * stored account, the in-game totals and the box-opening screen. Each test starts a menu from a
 * hand-made account, selects a page and advances simulated time with host.Run so that a purchase
 * or reward finishes before anything is asserted. Setup.Account reads the stored record back, and
 * Setup.Reload shows what survives a fresh load.
 */
using Example;
using Xunit;

/// <summary>The box shop, box info, opening a box and the mail list.</summary>
public class BoxTests
{
    static Dictionary<string, string> Cash(int cash) => new Dictionary<string, string> { { "cash", cash.ToString() } };

    /// <summary>As the shop's buttons: centre the card, open its info, buy.</summary>
    static void Buy(GameHost host, int card)
    {
        // The order matters: Go centres the card by index, OnClickInfo opens that card's info, and
        // OnClickBuy buys it. The one second of Run lets the purchase and the opening screen
        // finish.
        GameHost.Call("ShopBoxManager.Go", card.ToString());
        GameHost.Call("ShopBoxManager.OnClickInfo");
        GameHost.Call("ShopBoxManager.OnClickBuy");
        host.Run(1);
    }

    /// <summary>
    /// Builds the percent text a drop weight should show. Rate(15, 100) turns 15 / 100 into 0.15
    /// and formats it as a percent with one decimal place, so the check uses the same formatting as
    /// the panel.
    /// </summary>
    static string Rate(int weight, int sum) => ((float)weight / sum).ToString("P1");

    [Fact]
    public void ShopCardsShowTheirBoxAndInfoShowsTheRates()
    {
        var host = Setup.Menu();
        GameHost.Call("PageManager.Select", "ShopBox");
        var texts = host.Texts();
        foreach (var name in new[] { "Rune Box", "Mask Box", "Mask Box+", "Mask Box++", "Pet Box" })
            Assert.Contains("textName: " + name, texts);
        // Card 0 is centred when the page opens, so its price is the one on the buy button.
        Assert.Contains("BtnBuyText: 300", texts);

        GameHost.Call("ShopBoxManager.Go", "3");
        GameHost.Call("ShopBoxManager.OnClickInfo");
        Assert.Equal("900", ShopBoxManager.Instance.BtnBuyText.text);
        var info = host.Texts().Single(t => t.StartsWith("textRate: "));
        Assert.Contains("S+ " + Rate(15, 100), info);
        Assert.DoesNotContain("B ", info);
        Assert.Contains("GLOVE " + Rate(33, 100), info);
        Assert.Contains("CAPE " + Rate(33, 100), info);
        // Escape must close the info canvas. ToList drains the lines that the command returns.
        host.Command("key Escape").ToList();
        Assert.False(GameHost.Find<BoxInfo>().boxInfoCanvas.enabled);
    }

    [Fact]
    public void BuyingABoxChargesItsPriceAndOpensIt()
    {
        var host = Setup.Menu(Cash(1000));
        GameHost.Call("PageManager.Select", "ShopBox");
        // Two Mask Box buys from 1000 leave 800, so each costs 100. The stored record and the
        // in-memory cash must agree.
        Buy(host, 1);
        Buy(host, 1);
        var acc = Setup.Account();
        Assert.Equal("800", acc["cash"]);
        Assert.Equal(800, GameManager.Instance.Cash);
        // Mask Box: masks only (ItemRate row 1); level 0 coin 500 and 10 tokens each.
        Assert.Equal(2, DataObtainMask.Count);
        // One achievement report is expected per opened box.
        Assert.Equal(2, UnityEngine.Social.reports.Count(r => r.Key == "achievement_16"));
        Assert.Equal("1200", acc["coin"]);
        Assert.Equal("25", acc["maskToken"]);
        Assert.Equal(2, acc["obtain_mask_data"].Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
        Assert.Equal("ObtainMask", GameHost.Find<ObtainMaskManager>().GetComponent<UnityEngine.Animator>().currentState);
        Assert.False(ObtainMaskManager.Instance.loadingPanel.activeSelf);

        // Reload re-reads the stored record, so both masks must have been saved, not only kept in
        // memory.
        Setup.Reload();
        Assert.Equal(2, DataObtainMask.Count);
    }

    [Fact]
    public void BoxIsRefusedWhenDiamondsAreShort()
    {
        var host = Setup.Menu(Cash(299));
        GameHost.Call("PageManager.Select", "ShopBox");
        int runes = RuneManager.dataObtainRuneList.Count;
        Buy(host, 0);
        // 299 is one short of the 300 shown for card 0. The buy must stop with the alert and leave
        // cash and runes unchanged.
        Assert.Equal(LocalizeManager.instance.GetString(33), GameManager.Instance.alertText.text);
        Assert.Equal(runes, RuneManager.dataObtainRuneList.Count);
        Assert.Equal("299", Setup.Account()["cash"]);
    }

    [Fact]
    public void PetAndRuneBoxesGiveTheirKindAndNextOpensItsPage()
    {
        var host = Setup.Menu(Cash(600));
        GameHost.Call("PageManager.Select", "ShopBox");
        Buy(host, 4);
        Assert.Equal(1, DataObtainPet.Count);
        Assert.NotEqual("", Setup.Account()["obtain_pet_data"]);
        // Next leads to the page that matches the box kind: Supporter after a pet, Rune after a
        // rune.
        GameHost.Call("ObtainMaskManager.Next");
        Assert.Equal("Supporter", PageManager.Instance.currentPage.name);

        int runes = RuneManager.dataObtainRuneList.Count;
        GameHost.Call("PageManager.Select", "ShopBox");
        Buy(host, 0);
        Assert.Equal(runes + 1, RuneManager.dataObtainRuneList.Count);
        Assert.Equal("0", Setup.Account()["cash"]);
        GameHost.Call("ObtainMaskManager.Next");
        Assert.Equal("Rune", PageManager.Instance.currentPage.name);
    }

    [Fact]
    public void MailListsRewardsAndInvitesAndTheirButtonsWork()
    {
        var fields = Cash(0);
        // Mails are stored as a JSON array. This entry is a box mail naming box 1 and a challenge
        // level.
        fields["mails"] = "[{\"type\":\"box\",\"box_id\":1,\"challenge_level\":4,\"message\":\"Gift\"}]";
        var host = Setup.Menu(fields);
        var leader = GameHost.Server.CreateAccount(Setup.Server, "device-0002", new Dictionary<string, string> { { "nickname", "Boss" } });
        var clan = GameHost.Server.Clans.Found(leader, "Team", "", 0, GameHost.Server.Now);
        // The invite is appended to the stored mails before GetMailList, so the fetched list holds
        // both mails.
        var mails = AccountStore.Mails(Setup.Account()).ToList();
        mails.Add(new System.Text.Json.Nodes.JsonObject { ["type"] = "clan", ["clan_id"] = clan.clan_id, ["message"] = "Join Team" });
        AccountStore.SetMails(Setup.Account(), mails);
        GameHost.Call("MailManager.GetMailList");
        host.Run(1);

        GameHost.Call("MailManager.Open");
        var texts = host.Texts();
        Assert.Contains("rewardTitle: Mask Box", texts);
        Assert.Contains("rewardInfo: Gift", texts);
        Assert.Contains("infoText: Join Team", texts);

        // Claiming the box mail opens box 1, the Mask Box, and charges no cash.
        GameHost.Call("Mail_Reward.GetReward");
        host.Run(1);
        var acc = Setup.Account();
        Assert.Equal(1, DataObtainMask.Count);
        Assert.Equal("0", acc["cash"]);
        // Challenge level 4: 2500 coins (the level-up is shown).
        Assert.Equal("2700", acc["coin"]);
        // Format string 296 is filled with the level from before the gain, which is why one is
        // taken off the current level.
        Assert.Equal(string.Format(LocalizeManager.instance.GetString(296), GameManager.Instance.Level - 1), host.Texts().Single(t => t.StartsWith("getExp: ")).Substring(8));
        // A claimed box mail is removed from the stored mails.
        Assert.DoesNotContain("\"box\"", acc["mails"]);

        GameHost.Call("Mail_ClanInvite.OkBtn");
        host.Run(1);
        Assert.Equal(clan.clan_id, ClanManager.clanId);
        Assert.Equal(clan.clan_id.ToString(), Setup.Account()["clan_id"]);

        // Once both mails are handled, a new fetch must build no reward row and no invite row.
        GameHost.Call("MailManager.GetMailList");
        host.Run(1);
        Assert.Null(GameHost.Find<Mail_Reward>());
        Assert.Null(GameHost.Find<Mail_ClanInvite>());
    }
}
