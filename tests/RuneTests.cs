using Example;
using Xunit;

/// <summary>The "Rune" page: browse by type, mount per deck, mix, disassemble, and what RuneEffectManager reads; each change saved.</summary>
public class RuneTests
{
    // 0: Great Rift A (type 0), 1-4: B runes of type 1, 5: Fist Power S (type 3) mounted on deck 0, roll 1 = +0.8.
    const string Runes = "0,1,0.5,-1,-1,-1\n4,0,0.5,-1,-1,-1\n5,0,0.2,-1,-1,-1\n6,0,0.8,-1,-1,-1\n7,0,0.1,-1,-1,-1\n13,2,1,3,-1,-1\n";

    static GameHost Menu(string runes = Runes, string token = "100", string cash = "0")
    {
        var host = Setup.Menu(new Dictionary<string, string> { { "maskToken", token }, { "cash", cash }, { "max_deck_index", "1" },
            { "obtain_rune_data", runes } });
        GameManager.Instance.CloseAlert();
        GameHost.Call("PageManager.Select", "Rune");
        return host;
    }

    static List<RuneList> Cells => (List<RuneList>)PetTests.Field(RuneManager.Instance, "runeList");
    static void Tap(int cell) => RuneManager.Instance.SelectRuneList(Cells[cell]);
    static float Eff(int type, string key) => RuneEffectManager.Instance.GetRuneEff(type, key);
    static string[] Stored => Setup.Account()["obtain_rune_data"].Split('\n', StringSplitOptions.RemoveEmptyEntries);
    static string Alert() => GameManager.Instance.alertText.text;

    [Fact]
    public void TypeTabsShowOnlyThatTypesRunes()
    {
        Menu();
        GameHost.Call("RuneManager.OnClickTab", "2");
        Assert.Equal(new[] { 1, 2, 3, 4 }, Enumerable.Range(0, 6).Where(i => Cells[i].gameObject.activeSelf));
        GameHost.Call("RuneManager.OnClickTab", "0");
        Assert.All(Cells, c => Assert.True(c.gameObject.activeSelf));
    }

    [Fact]
    public void MountingKeepsOneRuneATypeAndTheEffectsFollow()
    {
        var host = Menu();
        Assert.Equal(1.8f, Eff(3, "주먹의힘"), 3);
        Assert.Equal(1f, Eff(3, "poisoncloud2"));
        Assert.Equal("", RuneEffectManager.Instance.GetRuneName(1));

        Tap(1);
        GameHost.Call("RuneManager.OnClickMounting");
        Assert.Equal(1.03f, Eff(1, "baseattack"), 3);
        Tap(2);
        GameHost.Call("RuneManager.OnClickMounting");
        host.Run(1);
        Assert.Equal(-1, Cells[1].data.moutingIndex);
        Assert.Equal("지옥주먹", RuneEffectManager.Instance.GetRuneName(1));
        Assert.Equal(1f, Eff(1, "baseattack"));
        Assert.Contains("totalInfoTextArray1: Attacks call a hellhound: <color=#FFEB04>2 %</color> chance", host.Texts());
        Assert.Equal(new[] { "4,0,0.5,-1,-1,-1", "5,0,0.2,1,-1,-1" }, Stored.Skip(1).Take(2));
    }

    [Fact]
    public void MountsArePerDeckAndAMountedRuneCannotBeDisassembled()
    {
        var host = Menu();
        GameHost.Call("DeckManager.SelectDeck", "1");
        Assert.Equal(1f, Eff(3, "주먹의힘"));
        Tap(5);
        GameHost.Call("RuneManager.Disassemble");
        Assert.Equal(LocalizeManager.instance.GetString(258), Alert());
        GameHost.Call("RuneManager.OnClickMounting");
        host.Run(1);
        Assert.Equal("13,2,1,3,3,-1", Stored[5]);

        Setup.Reload();
        Assert.Equal(1, DeckManager.deckIndex);
        Assert.Equal(1.8f, Eff(3, "주먹의힘"), 3);
    }

    [Fact]
    public void MixTurnsThreeRunesOfAGradeIntoOneOfTheNextForTokens()
    {
        var host = Menu();
        GameHost.Call("RuneManager.ToggleMix", "true");
        GameHost.Call("RuneManager.FilterForMix", "0");
        Tap(1); Tap(2);
        Assert.False(RuneManager.Instance.btnMix.activeSelf);
        Tap(3); Tap(4);
        Assert.Equal(3, RuneManager.Instance.selectCountToMix);
        Assert.False(Cells[4].selectImg.enabled);
        Assert.Equal("30", RuneManager.Instance.mixNeedMaskToken.text);
        GameHost.Call("RuneManager.Mix");
        GameHost.Call("RuneManager.MixRunes");
        host.Run(1);
        Assert.Equal("70", Setup.Account()["maskToken"]);
        Assert.Equal(4, Stored.Length);
        Assert.StartsWith("7,0,", Stored[1]);
        Assert.Equal("1", Stored[3].Split(',')[1]);

        Setup.Reload();
        Assert.Equal(new[] { 1, 0, 2, 1 }, RuneManager.dataObtainRuneList.Select(r => r.grade));
    }

    [Fact]
    public void MixIsRefusedWhenTooPoorAndTheTopGradeStaysTop()
    {
        var host = Menu("16,3,0,-1,-1,-1\n15,3,1,-1,-1,-1\n14,3,0.5,-1,-1,-1\n", "999", "300");
        int cash = GameManager.Instance.Cash;
        GameHost.Call("RuneManager.ToggleMix", "true");
        Tap(0); Tap(1); Tap(2);
        GameHost.Call("RuneManager.Mix");
        Assert.Equal(LocalizeManager.instance.GetString(55), Alert());
        Assert.False(RuneManager.Instance.canvasMixConfirm.enabled);
        GameHost.Call("RuneManager.Mix_Dia");
        GameHost.Call("RuneManager.MixRunes");
        host.Run(1);
        Assert.Equal(cash - 300, GameManager.Instance.Cash);
        Assert.Equal("999", Setup.Account()["maskToken"]);
        Assert.Equal(3, RuneManager.dataObtainRuneList.Single().grade);
    }

    [Fact]
    public void DisassembleOneGivesItsGradePrice()
    {
        var host = Menu();
        GameHost.Call("RuneManager.Disassemble");
        Assert.Equal(LocalizeManager.instance.GetString(257), Alert());
        Tap(0);
        GameHost.Call("RuneManager.Disassemble");
        host.Run(1);
        Assert.Equal("120", Setup.Account()["maskToken"]);
        Assert.Equal(5, Stored.Length);
        Assert.Equal(5, Cells.Count);
    }

    [Fact]
    public void CleanModeDisassemblesAGradeButNotMountedRunes()
    {
        var host = Menu();
        GameHost.Call("RuneManager.ToggleClean", "true");
        Assert.False(Cells[5].gameObject.activeSelf);
        GameHost.Call("RuneManager.Filter", "-1");
        Assert.Equal("44", RuneManager.Instance.priceClearText.text);
        GameHost.Call("RuneManager.ToggleClean", "true");
        GameHost.Call("RuneManager.Filter", "0");
        Assert.Equal("24", RuneManager.Instance.priceClearText.text);
        GameHost.Call("RuneManager.Disassemble");
        host.Run(1);
        Assert.Equal("124", Setup.Account()["maskToken"]);
        Assert.Equal(new[] { "0,1,0.5,-1,-1,-1", "13,2,1,3,-1,-1" }, Stored);
        Assert.Equal(1.8f, Eff(3, "주먹의힘"), 3);
    }
}
