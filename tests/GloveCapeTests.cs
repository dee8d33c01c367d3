/*
 * Drives the glove and cape pages through one menu harness. Open seeds an account with three item
 * rows under the obtain_<kind>_ keys, selects that page and lets a second run. Press calls a
 * <kind>Manager method and runs half a second. The assertions read on-screen texts, private fields
 * by reflection and the account stored by the server, so each action is checked on screen and in
 * the save. Most tests repeat the same steps for both kinds, so the two pages have to keep
 * behaving alike.
 */
using Example;
using UnityEngine;
using Xunit;

/// <summary>The glove and cape pages (the mask page's jobs), each change saved under obtain_glove_* / obtain_cape_*.</summary>
public class GloveCapeTests
{
    /// <summary>
    /// A tab follows every value, including the last, before the newline: the same shape the pages
    /// write back, so an untouched save compares equal to the seeded string.
    /// </summary>
    static string Row(params object[] c) => string.Join("\t", c) + "\t\n";

    // Item 0 grade 1 (upgrade costs 500000), item 1 grade 0 (10000), item 2 grade 3 at its max level 30.
    static readonly string Items = Row(0, 1, 0, 500000, 5.2, 0.2, 1, 1, 1, 1, 1, -1, -1) + Row(1, 0, 0, 10000, 1, 0.2, 1, 1, 1, 1, 1, -1, -1)
        + Row(2, 3, 30, 100000, 1, 0.3, 1, 2.5, 1.5, 1, 1, -1, -1);

    /// <summary>
    /// With kind null no item rows are seeded and no page is selected, which lets a test rebuild
    /// the menu from a copied account and pick the page itself. Entries in more override the
    /// defaults, balances included.
    /// </summary>
    static GameHost Open(string kind, string used = "0", string used2 = "-1", Dictionary<string, string> more = null)
    {
        var fields = new Dictionary<string, string> { { "nickname", "Eq" }, { "coin", "150000" }, { "cash", "300" }, { "maskToken", "100" }, { "max_deck_index", "1" } };
        if (kind != null)
        {
            // Account keys use the lower-case kind, while manager and list object names use the
            // capitalised one.
            string k = kind.ToLower();
            fields["obtain_" + k + "_data"] = Items;
            fields["obtain_" + k + "_used_index"] = used;
            fields["obtain_" + k + "_used_index2"] = used2;
        }
        foreach (var kv in more ?? new Dictionary<string, string>()) fields[kv.Key] = kv.Value;
        var host = Setup.Menu(fields);
        if (kind != null) GameHost.Call("PageManager.Select", kind);
        host.Run(1);
        return host;
    }

    static void Press(GameHost host, string kind, string method, params string[] args)
    {
        GameHost.Call(kind + "Manager." + method, args);
        host.Run(0.5f);
    }

    /// <summary>
    /// Finds a public or private instance field by name; the null-forgiving operators mean a
    /// missing field fails the test with an exception rather than an assertion message.
    /// </summary>
    static T F<T>(object o, string name) => (T)o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)!.GetValue(o)!;

    static bool Active(string kind, string field) => F<GameObject>(GameHost.Find(kind + "Manager"), field).activeSelf;

    /// <summary>
    /// Empty entries are dropped so the trailing newline is not counted as a row.
    /// </summary>
    static string[] Saved(string kind) => Setup.Account()["obtain_" + kind.ToLower() + "_data"].Split('\n', StringSplitOptions.RemoveEmptyEntries);

    static string Alert => GameManager.Instance.alertText.text;

    /// <summary>
    /// Display names by data index; any kind other than Glove is treated as Cape.
    /// </summary>
    static string Name(string kind, int i) => kind == "Glove" ? new[] { "Leather Glove", "Iron Glove", "Fire Glove" }[i] : new[] { "Red Cape", "Black Cape", "Wind Cape" }[i];

    [Fact]
    public void BrowseListsOwnedItemsWithTheWornOneMarkedAndHintsWhenNone()
    {
        // Each kind's page is checked with items seeded, then the other kind's page, which has no
        // rows, must show 0 of 40 and its hint.
        foreach (var (kind, none) in new[] { ("Glove", "Cape"), ("Cape", "Glove") })
        {
            // used 1 marks item 1 as worn on the current deck, so only its list entry carries the
            // mark and the character shows its sprite; a glove is drawn on the gloveLeft renderer.
            var host = Open(kind, used: "1");
            Assert.Contains("countText: 3 / 40", host.Texts());
            Assert.Contains("levelText: " + Name(kind, 2) + " / <size=20>Lv.30</size>", host.Texts());
            Assert.True(F<GameObject>(GameHost.Find(kind + "List", 1), "useMark").activeSelf);
            Assert.False(F<GameObject>(GameHost.Find(kind + "List", 0), "useMark").activeSelf);
            Assert.Equal(kind == "Glove" ? DataGlove.GetAt(1).sprite : DataCape.GetAt(1).sprite, F<SpriteRenderer>(MainManager.Instance, kind == "Glove" ? "gloveLeft" : "cape").sprite);
            GameHost.Call("PageManager.Select", none);
            host.Run(0.5f);
            Assert.Contains("countText: 0 / 40", host.Texts());
            Assert.True(F<UnityEngine.UI.Text>(GameHost.Find(none + "Manager"), "hint").gameObject.activeSelf);
        }
    }

    [Theory, InlineData("Glove"), InlineData("Cape")]
    public void UseTogglesTheItemOfTheCurrentDeckAndDeckSwitchShowsItsOwn(string kind)
    {
        // used holds the first deck's item and used2 the second's: item 0 on deck 0, item 2 on
        // deck 1.
        var host = Open(kind, used: "0", used2: "2");
        string k = "obtain_" + kind.ToLower() + "_used_index";
        // Selecting item 1 and pressing Use replaces item 0 on the current deck; pressing Use
        // again on the worn item takes it off, storing -1.
        Press(host, kind, "Go", "1");
        Press(host, kind, "Use");
        Assert.Equal("1", Setup.Account()[k]);
        Press(host, kind, "Use");
        Assert.Equal("-1", Setup.Account()[k]);

        // Switching to the second deck shows the item kept under the 2-suffixed key, both its mark
        // and its sprite.
        GameHost.Call("DeckManager.SelectDeck", "1");
        host.Run(0.5f);
        Assert.True(F<GameObject>(GameHost.Find(kind + "List", 2), "useMark").activeSelf);
        var worn = kind == "Glove" ? DataGlove.GetAt(2).sprite : DataCape.GetAt(2).sprite;
        Assert.Equal(worn, F<SpriteRenderer>(MainManager.Instance, kind == "Glove" ? "gloveLeft" : "cape").sprite);
        Press(host, kind, "Go", "2");
        Press(host, kind, "Use");
        // Taking item 2 off the second deck writes -1 under the 2-suffixed key and puts back the
        // bare sprite.
        Assert.Equal("-1", Setup.Account()[k + "2"]);
        Assert.Equal(kind == "Glove" ? DataGlove.NormalSprite : DataCape.NormalSprite, F<SpriteRenderer>(MainManager.Instance, kind == "Glove" ? "gloveLeft" : "cape").sprite);
    }

    [Theory, InlineData("Glove"), InlineData("Cape")]
    public void UpgradeSpendsItsCoinsOnceAndTheNextLoadShowsIt(string kind)
    {
        var host = Open(kind);
        // Item 1 costs 10000, so 150000 becomes 140000; its saved row goes from level 0 costing
        // 10000 to level 1 costing 20000.
        Press(host, kind, "Go", "1");
        Press(host, kind, "ButAndUpgrade");
        Assert.Equal(140000, GameManager.Instance.Coin);
        Assert.Equal("140000", Setup.Account()["coin"]);
        Assert.StartsWith("1\t0\t1\t20000\t", Saved(kind)[1]);

        // Rebuilding the menu from a copy of the stored account stands for the next load; the page
        // is selected by hand because kind is null.
        host = Open(null, more: new Dictionary<string, string>(Setup.Account()));
        GameHost.Call("PageManager.Select", kind);
        host.Run(0.5f);
        Assert.Contains("levelText: " + Name(kind, 1) + " / <size=20>Lv.1</size>", host.Texts());
    }

    [Theory, InlineData("Glove"), InlineData("Cape")]
    public void UpgradeIsRefusedWithTooFewCoinsOrAtMaxLevel(string kind)
    {
        // Item 0 is selected first and its 500000 cost exceeds the 150000 held, giving message 20;
        // item 2, already at level 30, gives 21. Neither refusal touches coins or rows.
        var host = Open(kind);
        Press(host, kind, "ButAndUpgrade");
        Assert.Equal(LocalizeManager.instance.GetString(20), Alert);
        GameHost.Call("GameManager.CloseAlert");
        Press(host, kind, "Go", "2");
        Press(host, kind, "ButAndUpgrade");
        Assert.Equal(LocalizeManager.instance.GetString(21), Alert);
        Assert.Equal("150000", Setup.Account()["coin"]);
        Assert.Equal(Items.Split('\n', StringSplitOptions.RemoveEmptyEntries), Saved(kind));
    }

    [Theory, InlineData("Glove"), InlineData("Cape")]
    public void ReRollCostsTokensOrDiamondsAfterTheConfirm(string kind)
    {
        // Only 10 tokens are held, below the 43 the token re-roll needs, so it gives message 55
        // and no confirm. The diamond re-roll opens the confirm with 300 still held and takes 40
        // once confirmed, changing item 0's row.
        var host = Open(kind, more: new Dictionary<string, string> { { "maskToken", "10" } });
        // Item 0: grade 1 costs 10 tokens raised 10% a level of its distinct value (0.2 → 33), or 40 diamonds.
        Press(host, kind, "ChangeOptionBtn");
        Assert.Equal(LocalizeManager.instance.GetString(55), Alert);
        Assert.False(Active(kind, "changeOptionConfirmAlert"));
        Assert.Contains("InfoBtnChangeNeedTrollTokenText: 43", host.Texts());

        Press(host, kind, "ChangeOptionBtn_Dia");
        Assert.True(Active(kind, "changeOptionConfirmAlert"));
        Assert.Equal(300, GameManager.Instance.Cash);
        Press(host, kind, "OnClickChangeOptionConfirm");
        Assert.Equal(260, GameManager.Instance.Cash);
        Assert.Equal("260", Setup.Account()["cash"]);
        Assert.NotEqual(Items.Split('\n')[0], Saved(kind)[0]);
    }

    /// <summary>
    /// The refusal message differs by kind: 473 for gloves, 474 for capes.
    /// </summary>
    [Theory, InlineData("Glove", 473), InlineData("Cape", 474)]
    public void DisassembleIsRefusedWhileMountedOnAnyDeckElseGivesTokens(string kind, int refused)
    {
        // Item 2 is worn on the second deck only, which still blocks its disassembly.
        var host = Open(kind, used: "0", used2: "2");
        Press(host, kind, "Go", "2");
        Press(host, kind, "OnClickRemove");
        Assert.Equal(LocalizeManager.instance.GetString(refused), Alert);
        Assert.False(Active(kind, "deleteConfirmAlert"));

        // Removing item 1 adds 4 tokens (100 to 104). Item 2 moves down to index 1, so the second
        // deck's saved index follows it from 2 to 1 while the first stays 0.
        Press(host, kind, "Go", "1");
        Press(host, kind, "OnClickRemove");
        Press(host, kind, "OnClickDisassembleConfirm");
        Assert.Contains("countText: 2 / 40", host.Texts());
        var acc = Setup.Account();
        string k = "obtain_" + kind.ToLower() + "_used_index";
        Assert.Equal(new[] { "104", "0", "1" }, new[] { acc["maskToken"], acc[k], acc[k + "2"] });
        Assert.Equal(2, Saved(kind).Length);
    }

    [Theory, InlineData("Glove"), InlineData("Cape")]
    public void CleanModeDisassemblesTheChosenUnmountedItemsInOneSave(string kind)
    {
        // Item 2 is worn, so clean mode with filter -1 takes items 0 and 1, worth 8 and 4 tokens
        // for the shown 12. One save leaves 112 tokens and a single row for item 2, whose worn
        // index drops from 2 to 0.
        var host = Open(kind, used: "2");
        Press(host, kind, "ToggleClean", "True");
        Press(host, kind, "Filter", "-1");
        Assert.Equal("12", F<UnityEngine.UI.Text>(GameHost.Find(kind + "Manager"), "priceClearText").text);
        Press(host, kind, "DisassembleByClean");
        Assert.Contains("countText: 1 / 40", host.Texts());
        var acc = Setup.Account();
        Assert.Equal(new[] { "112", "0" }, new[] { acc["maskToken"], acc["obtain_" + kind.ToLower() + "_used_index"] });
        Assert.StartsWith("2\t3\t30\t", Assert.Single(Saved(kind)));
    }

    [Theory, InlineData("Glove"), InlineData("Cape")]
    public void InfoPanelShowsTheSelectedItem(string kind)
    {
        // Item 2's info panel offers 25 tokens for disassembly and shows no buy button.
        var host = Open(kind);
        Press(host, kind, "Go", "2");
        Press(host, kind, "OpenInfo");
        Assert.True(Active(kind, "InfoParent"));
        Assert.Contains("InfoLevelText: " + Name(kind, 2) + " <size=36>Lv.30</size>", host.Texts());
        Assert.Contains("InfoBtnDeleteGainTokenText: + 25", host.Texts());
        Assert.DoesNotContain(host.Texts(), t => t.StartsWith("InfoBtnBuyText"));
    }
}
