/*
 * Exercises the mask page against a seeded account. Open builds the menu with three mask rows,
 * worn indexes for two decks and chosen coin and token balances, then opens the page. Press calls
 * a MaskManager method and lets half a second run. Assertions read DataObtainMask's in-memory
 * state, MaskManager's private fields by reflection and the account stored by the server, so each
 * action is checked both on the client and in the save.
 */
using Example;
using UnityEngine;
using Xunit;

/// <summary>The mask page: browse, equip per deck, upgrade, re-roll, disassemble, info; each change saved.</summary>
public class MaskTests
{
    /// <summary>
    /// A tab after every value, then a newline: the saved row layout, so the seed and an unchanged
    /// save are equal strings.
    /// </summary>
    static string Row(params object[] c) => string.Join("\t", c) + "\t\n";

    // Red Mask grade 1 (upgrade costs 500000), Blue Mask grade 0 (10000), Gold Mask grade 3 at its max level 30.
    static readonly string Masks = Row(0, 1, 0, 500000, 5.2, 0.2, 1, 1, 1, 1, 1, -1, -1) + Row(1, 0, 0, 10000, 1, 0.2, 1, 1, 1, 1, 1, -1, -1)
        + Row(2, 3, 30, 100000, 1, 0.3, 1, 2.5, 1.5, 1, 1, -1, -1);

    /// <summary>
    /// masks null seeds the default three rows; an empty string seeds none.
    /// </summary>
    static GameHost Open(string used = "0", string used2 = "-1", string masks = null, string coin = "150000", string token = "100")
    {
        var host = Setup.Menu(new Dictionary<string, string> { { "nickname", "Eq" }, { "coin", coin }, { "cash", "300" }, { "maskToken", token },
            { "obtain_mask_data", masks ?? Masks }, { "obtain_mask_used_index", used }, { "obtain_mask_used_index2", used2 }, { "max_deck_index", "1" } });
        GameHost.Call("PageManager.Select", "Mask");
        host.Run(1);
        return host;
    }

    static void Press(GameHost host, string method, params string[] args)
    {
        GameHost.Call("MaskManager." + method, args);
        host.Run(0.5f);
    }

    /// <summary>
    /// Counts the non-empty lines, which are the saved rows.
    /// </summary>
    static int Rows(string data) => data.Split('\n', StringSplitOptions.RemoveEmptyEntries).Length;

    static T F<T>(object o, string name) => (T)o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)!.GetValue(o)!;

    static bool Active(string field) => F<GameObject>(MaskManager.Instance, field).activeSelf;

    [Fact]
    public void BrowseListsOwnedMasksWithTheWornOneMarkedAndHintsWhenNone()
    {
        // Mask 0 is worn on the current deck and starts selected, so the use button offers
        // Unequip.
        var host = Open();
        Assert.Contains("countText: 3 / 40", host.Texts());
        Assert.Contains("levelText: Gold Mask / <size=20>Lv.30</size>", host.Texts());
        Assert.True(F<GameObject>(GameHost.Find<MaskList>(0), "useMark").activeSelf);
        Assert.False(F<GameObject>(GameHost.Find<MaskList>(1), "useMark").activeSelf);
        Assert.Contains("btnUseText: Unequip", host.Texts());

        // With no masks the page shows the hint and creates no list entries.
        host = Open(masks: "", used: "-1");
        Assert.Contains("countText: 0 / 40", host.Texts());
        Assert.True(F<UnityEngine.UI.Text>(MaskManager.Instance, "hint").gameObject.activeSelf);
        Assert.Null(GameHost.Find<MaskList>());
    }

    [Fact]
    public void UseTogglesTheMaskOfTheCurrentDeckAndSavesIt()
    {
        var host = Open();
        // Equipping Blue Mask sets the use index, the top-bar icon and the saved key; using it
        // again takes it off and restores the bare icon.
        Press(host, "Go", "1");
        Press(host, "Use");
        Assert.Equal(1, DataObtainMask.UseIndex);
        Assert.Equal(DataMask.GetAt(1).sprite, GameManager.Instance.maskIcon.sprite);
        Assert.Equal("1", Setup.Account()["obtain_mask_used_index"]);
        // The balances follow the server's reply, whatever the client held.
        GameManager.Instance.TrollToken = 999;
        Press(host, "Use");
        Assert.Equal(-1, DataObtainMask.UseIndex);
        Assert.Equal(DataMask.NormalSprite, GameManager.Instance.maskIcon.sprite);
        Assert.Equal(100, GameManager.Instance.TrollToken);

        // On the second deck Use writes under the 2-suffixed key, leaving the first deck's -1 as
        // it was.
        GameHost.Call("DeckManager.SelectDeck", "1");
        Press(host, "Go", "2");
        Press(host, "Use");
        Assert.Equal(new[] { "-1", "2" }, new[] { Setup.Account()["obtain_mask_used_index"], Setup.Account()["obtain_mask_used_index2"] });
    }

    [Fact]
    public void UpgradeSpendsItsCoinsOnceAndTheNextLoadShowsIt()
    {
        var host = Open();
        // Blue Mask costs 10000 of the 150000 held.
        Press(host, "Go", "1");
        Press(host, "ButAndUpgrade");
        Assert.Equal(140000, GameManager.Instance.Coin);
        Assert.Equal("140000", Setup.Account()["coin"]);
        Assert.Contains("InfoLevelText: Blue Mask <size=36>Lv.1</size>", host.Texts());

        // Loading a copy of the saved account shows the upgrade kept: level 1, next cost 20000,
        // coins 140000.
        Setup.Menu(new Dictionary<string, string>(Setup.Account()));
        Assert.Equal(1, DataObtainMask.Get(1).Level);
        Assert.Equal(20000, DataObtainMask.Get(1).NeedCoin);
        Assert.Equal(140000, GameManager.Instance.Coin);
    }

    [Fact]
    public void UpgradeIsRefusedWithTooFewCoinsOrAtMaxLevel()
    {
        var host = Open();
        // Red Mask is selected first and costs 500000, more than held, so message 20 shows; Gold
        // Mask at level 30 gives 21.
        Press(host, "ButAndUpgrade");
        Assert.Equal(LocalizeManager.instance.GetString(20), GameManager.Instance.alertText.text);
        GameHost.Call("GameManager.CloseAlert");
        Press(host, "Go", "2");
        Press(host, "ButAndUpgrade");
        Assert.Equal(LocalizeManager.instance.GetString(21), GameManager.Instance.alertText.text);
        Assert.Equal(new[] { 0, 30 }, new[] { DataObtainMask.Get(0).Level, DataObtainMask.Get(2).Level });
        Assert.Equal("150000", Setup.Account()["coin"]);
        // The whole saved string must be unchanged, not only the parsed levels.
        Assert.Equal(Masks, Setup.Account()["obtain_mask_data"]);
    }

    [Fact]
    public void ReRollCostsTokensOrDiamondsAfterTheConfirm()
    {
        var host = Open();
        Press(host, "OpenInfo");
        var m = DataObtainMask.Get(0);
        // Mirrors the token price: 10, raised 10% per level of the distinct value, capped at
        // 10000. For Red Mask GetMaskLevel(0.2, 0) is 33, so 10 × 4.3 gives 43.
        int need = Math.Min((int)(10 * (1 + 0.1f * m.Data.GetMaskLevel(m.DistinctValue, m.Level))), 10000);
        Assert.Contains("InfoBtnChangeNeedTrollTokenText: " + need, host.Texts());
        // The token re-roll only opens a confirm; tokens leave after OnClickChangeOptionConfirm,
        // in both memory and save.
        Press(host, "ChangeOptionBtn");
        Assert.True(Active("changeOptionConfirmAlert"));
        Assert.Equal(100, GameManager.Instance.TrollToken);
        Press(host, "OnClickChangeOptionConfirm");
        Assert.Equal(100 - need, GameManager.Instance.TrollToken);
        Assert.Equal((100 - need).ToString(), Setup.Account()["maskToken"]);

        // The diamond re-roll costs a flat 40, and the saved rows match the re-rolled ones held in
        // memory.
        Press(host, "ChangeOptionBtn_Dia");
        Press(host, "OnClickChangeOptionConfirm");
        Assert.Equal(300 - 40, GameManager.Instance.Cash);
        Assert.Equal("260", Setup.Account()["cash"]);
        Assert.Equal(DataObtainMask.SaveData, Setup.Account()["obtain_mask_data"]);
        Assert.NotEqual(Masks, DataObtainMask.SaveData);
    }

    [Fact]
    public void ReRollIsRefusedWithTooFewTokens()
    {
        // One token is less than the price, so message 55 shows, no confirm opens and the rows
        // stay as seeded.
        var host = Open(token: "1");
        Press(host, "ChangeOptionBtn");
        Assert.Equal(LocalizeManager.instance.GetString(55), GameManager.Instance.alertText.text);
        Assert.False(Active("changeOptionConfirmAlert"));
        Assert.Equal(Masks, Setup.Account()["obtain_mask_data"]);
    }

    [Fact]
    public void DisassembleIsRefusedWhileMountedOnAnyDeckElseGivesTokens()
    {
        // Gold Mask is worn on the second deck only, which is enough for message 255.
        var host = Open(used: "0", used2: "2");
        Press(host, "Go", "2");
        Press(host, "OnClickRemove");
        Assert.Equal(LocalizeManager.instance.GetString(255), GameManager.Instance.alertText.text);
        Assert.False(Active("deleteConfirmAlert"));

        Press(host, "Go", "1");
        Press(host, "OnClickRemove");
        Assert.True(Active("deleteConfirmAlert"));
        Press(host, "OnClickDisassembleConfirm");
        Assert.Contains("countText: 2 / 40", host.Texts());
        // Blue Mask: grade 0 gives 1 token, raised 10% a level of GetMaskLevel(0.2, 0) = 33.
        Assert.Equal(104, GameManager.Instance.TrollToken);
        var acc = Setup.Account();
        // Removing Blue Mask shifts Gold Mask from index 2 to 1; the second deck's index follows
        // while the first stays 0.
        Assert.Equal(new[] { "104", "0", "1" }, new[] { acc["maskToken"], acc["obtain_mask_used_index"], acc["obtain_mask_used_index2"] });
        Assert.Equal(2, Rows(acc["obtain_mask_data"]));
    }

    [Fact]
    public void CleanModeDisassemblesEveryUnmountedMaskInOneSave()
    {
        var host = Open(used: "2");
        // Filter 0 picks only the grade-0 Blue Mask, worth 4 tokens; filter -1 adds Red Mask for a
        // total of 12, and the worn Gold Mask is left out.
        Press(host, "ToggleClean", "True");
        Press(host, "Filter", "0");
        Assert.Equal("4", MaskManager.Instance.priceClearText.text);
        Press(host, "Filter", "-1");
        Assert.Equal("12", MaskManager.Instance.priceClearText.text);
        // One save ends clean mode, leaves only Gold Mask, takes tokens from 100 to 112 and moves
        // its worn index to 0.
        Press(host, "DisassembleByClean");
        Assert.False(MaskManager.Instance.isCleanMode);
        Assert.Equal(1, DataObtainMask.Count);
        Assert.Equal("Gold Mask", DataObtainMask.Get(0).Data.name);
        var acc = Setup.Account();
        Assert.Equal(new[] { "112", "0" }, new[] { acc["maskToken"], acc["obtain_mask_used_index"] });
        Assert.Equal(1, Rows(acc["obtain_mask_data"]));
    }

    [Fact]
    public void InfoPanelShowsTheSelectedMask()
    {
        var host = Open();
        Press(host, "Go", "2");
        Press(host, "OpenInfo");
        Assert.True(Active("InfoParent"));
        var texts = host.Texts();
        Assert.Contains("InfoLevelText: Gold Mask <size=36>Lv.30</size>", texts);
        Assert.Contains("grade: S+", texts);
        Assert.Contains(texts, t => t.StartsWith("InfoSkillDistinctData: Critical power"));
        Assert.DoesNotContain(texts, t => t.StartsWith("InfoBtnBuyText"));
    }
}
