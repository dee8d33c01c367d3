/*
 * Checks decks, the skill grid and the stat-point cards. Each test starts a menu from fields built
 * by Setup.Fields out of name/value pairs, calls page methods as the buttons do, and reads
 * sprites, texts and stored fields back. Reload re-reads the account to show what a deck change or
 * a purchase stored.
 */
using static Setup;
using Example;
using UnityEngine;
using Xunit;

/// <summary>Decks (switch, buy), the skill grid and the stat-point cards (level up, reset).</summary>
public class DeckTests
{
    static string AlertText => GameManager.Instance.alertText.text;
    static Sprite Slot(int i) => SkillManager.Instance.usedSkillImages[i].sprite;

    [Fact]
    public void SwitchDeckMovesSkillsMaskAndAutoAndComesBackOnNextLoad()
    {
        // Deck 0 uses skills 0 and 1 and has no mask. Deck 1, opened by max_deck_index 1, uses
        // skills 2 and 4 and mask 0, set through the fields ending in 2.
        var host = Setup.Menu(Fields("max_deck_index", "1", "skill_unlock_level", "2", "skill_used_array", "0,1",
            "skill_used_array2", "2,4", "obtain_mask_data", "0\t0\t0\t10\t1\t0.5\t1\t1\t1\t1\t1\t0\t-1\t\n", "obtain_mask_used_index2", "0"));
        GameHost.Call("PageManager.Select", "Skill");
        Assert.Null(DataObtainMask.UsedMask());

        GameHost.Call("DeckManager.SelectDeck", "1");
        host.Run(1);
        // After the switch, the first skill slot, the second auto icon and the mask icon all
        // follow deck 1, and its tab is fully opaque.
        Assert.Equal(DataSkill.GetAt(2).sprite, Slot(0));
        Assert.Equal(DataSkill.GetAt(4).sprite, AutoManager.Instance.skillIcons[1].inner.sprite);
        Assert.Equal(DataObtainMask.Get(0).Data.sprite, GameManager.Instance.maskIcon.sprite);
        Assert.Equal(1f, GameHost.Find<DeckManager>().deckTab[1].alpha);
        // The chosen deck is stored, so Reload comes back on deck 1 with its skills and mask.
        Assert.Equal("1", Setup.Account()["used_deck_index"]);

        Reload();
        Assert.Equal(1, DeckManager.deckIndex);
        Assert.Equal(DataSkill.GetAt(2).sprite, Slot(0));
        Assert.NotNull(DataObtainMask.UsedMask());
    }

    [Fact]
    public void BuyingDecksPaysTheirPriceAndRaisesTheMax()
    {
        var host = Setup.Menu(Fields("cash", "250", "maskToken", "1000"));
        var deck = GameHost.Find<DeckManager>();
        GameHost.Call("DeckManager.SelectDeck", "1");
        // Selecting a deck the player doesn't own opens the buy canvas instead of switching to it.
        Assert.True(deck.canvasBuyDeck.enabled);
        Assert.Equal("200", deck.textNeedDia.text);
        GameHost.Call("DeckManager.BuyDeckByDia");
        host.Run(1);
        Assert.Equal(1, DeckManager.maxDeckIndex);
        // Deck 1 costs 200 diamonds, leaving 50 of 250. Deck 2 costs 1,000 tokens, shown with a
        // group separator, leaving 0.
        Assert.Equal("50", Setup.Account()["cash"]);

        GameHost.Call("DeckManager.SelectDeck", "2");
        Assert.Equal("1,000", deck.textNeedToken.text);
        GameHost.Call("DeckManager.BuyDeckByToken");
        host.Run(1);
        Assert.Equal(2, DeckManager.maxDeckIndex);
        Assert.Equal("0", Setup.Account()["maskToken"]);

        Reload();
        Assert.Equal(2, DeckManager.maxDeckIndex);
    }

    [Fact]
    public void DeckBuyIsRefusedWithoutDiamondsOrTokens()
    {
        var host = Setup.Menu(Fields("cash", "199", "maskToken", "499"));
        GameHost.Call("DeckManager.SelectDeck", "1");
        GameHost.Call("DeckManager.BuyDeckByDia");
        host.Run(1);
        // With 199 diamonds and 499 tokens, each way of paying fails with its own alert. Neither
        // the maximum, the current deck nor the stored cash changes.
        Assert.Equal(LocalizeManager.instance.GetString(33), AlertText);
        GameHost.Call("GameManager.CloseAlert");
        GameHost.Call("DeckManager.SelectDeck", "1");
        GameHost.Call("DeckManager.BuyDeckByToken");
        host.Run(1);
        Assert.Equal(LocalizeManager.instance.GetString(55), AlertText);
        Assert.Equal(0, DeckManager.maxDeckIndex);
        Assert.Equal(0, DeckManager.deckIndex);
        Assert.Equal("0", Setup.Account()["max_deck_index"]);
        Assert.Equal("199", Setup.Account()["cash"]);
    }

    [Fact]
    public void SkillGridShowsTheUnlockedSlotsOfTheDeck()
    {
        // Unlock level 2 shows skill 0 with its normal sprite and skill 3, rated 1, with its
        // reinforce sprite. The listed skill 5 does not appear, and slots 2 and 4 hold the empty
        // sprite.
        Setup.Menu(Fields("skill_unlock_level", "2", "skill_used_array", "0,3,5", "skill_rating_array", "0,0,0,1"));
        GameHost.Call("PageManager.Select", "Skill");
        var empty = SkillManager.Instance.emptySlotSprite;
        Assert.Equal(DataSkill.GetAt(0).sprite, Slot(0));
        Assert.Equal(DataSkill.GetAt(3).reinforceSprite, Slot(1));
        Assert.Equal(empty, Slot(2));
        Assert.Equal(empty, Slot(4));
    }

    [Fact]
    public void PointCardsShowTheirStatsAndBackClosesTheResetPanel()
    {
        var host = Setup.Menu(Fields("point_damage_level", "2", "point_cri_rate_level", "1"));
        GameHost.Call("PageManager.Select", "Point");
        var texts = host.Texts();
        foreach (var info in new[] { DataPoint.DamageInfo, DataPoint.AttackSpeedInfo, DataPoint.CriRateInfo, DataPoint.CriDamageInfo, DataPoint.CoinPlusInfo })
            Assert.Contains("levelText: " + info.Replace("\n", " / "), texts);

        GameHost.Call("PointList#3.Go");
        // currentIndex is a non-public field declared on SwiperManagerBase, so it is read through
        // that type. Go on card 3 must set it to 3.
        Assert.Equal(3, (int)typeof(SwiperManagerBase).GetField("currentIndex", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(PointManager.Instance));

        GameHost.Call("PointManager.pointResetPanel.SetActive", "True");
        Assert.True(PointManager.Instance.IsPointResetPanelOn);
        host.Command("key Escape").ToList();
        // Escape must close the reset panel while Point stays the current page.
        Assert.False(PointManager.Instance.IsPointResetPanelOn);
        Assert.Equal("Point", PageManager.Instance.currentPage.name);
    }
}
