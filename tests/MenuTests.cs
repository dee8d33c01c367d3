/*
 * Runs the menu scene through Setup's helpers and checks home ranks across several server
 * accounts, page switching and tab lighting, locked maps, the Escape key's closing order, queued
 * alerts, nickname rules and costs, settings kept in PlayerPrefs, the tall-screen guard, the
 * member id and the cafe link. Reenter reloads the menu scene as a return from a match would,
 * which shows what survives a scene change. Rename types into the nickname field and submits it.
 */
using static Setup;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu scene: home, pages, map choice, back key, alerts, nickname, settings, screen guard, member id, cafe link.</summary>
public class MenuTests
{
    static GameManager Game => GameManager.Instance;
    static string Page => PageManager.Instance.currentPage.name;
    static string Str(int id) => LocalizeManager.instance.GetString(id);

    /// <summary>Back into the menu scene, as after a match.</summary>
    static void Reenter(GameHost host)
    {
        SceneManager.LoadScene("NewMenu");
        host.Run(1);
    }

    static void Rename(GameHost host, string name)
    {
        GameHost.Find<NickNameManager>().inputField.text = name;
        GameHost.Call("NickNameManager.ChangeNickname");
        host.Run(1);
    }

    /// <summary>
    /// Added to a page object to record, in order, the select and unselect messages that page
    /// receives.
    /// </summary>
    class PageProbe : MonoBehaviour
    {
        public List<string> got = new List<string>();
        void OnSelectPage() => got.Add("select");
        void OnUnselectPage() => got.Add("unselect");
    }

    [Fact]
    public void HomeShowsRanksAmongAllUsersAndOpensTheNicknamePageWhenUnnamedPastStage5()
    {
        // noticeOn is static, so it is cleared first to show that this load sets it.
        NewMenuManager.noticeOn = false;
        Setup.Menu(Fields("challenge_map_index", "1", "challenge_stages", "9,3", "challenge_best_level", "5", "current_stage_index", "7"));
        // Three more accounts join the server so ranks are taken among four players; rank 2 of 4
        // reads as Top 50.00%.
        GameHost.Server.CreateAccount(Setup.Server, "device-0002", Fields("challenge_map_index", "2", "challenge_stages", "9,9,1", "challenge_best_level", "10"));
        GameHost.Server.CreateAccount(Setup.Server, "device-0003", Fields("challenge_stages", "4"));
        GameHost.Server.CreateAccount(Setup.Server, "device-0004", Fields("challenge_map_index", "1", "challenge_stages", "9,1", "challenge_best_level", "2"));
        // Reloading counts the new accounts; this player is unnamed with stage index 7, so the
        // nickname page opens.
        var host = Reload();
        Assert.Equal("Nickname", Page);
        Assert.True(NewMenuManager.noticeOn);
        GameHost.Call("PageManager.Select", "Home");
        Assert.Contains("StoryRankTextUi: Top 50.00% (Rank 2)", host.Texts());
        Assert.Contains("ChallengeRankTextUi: Top 50.00% (Rank 2)", host.Texts());
    }

    [Fact]
    public void NoRankOrLockedChallengeShowsNoRankAndANamedPlayerStaysHome()
    {
        // Neither rank is available for this lone account, so both show message 224, and a named
        // player stays on Home.
        var host = Setup.Menu(Fields("challenge_best_level", "5", "current_stage_index", "7", "nickname", "Hero"));
        Assert.Equal("Home", Page);
        Assert.Contains("StoryRankTextUi: " + Str(224), host.Texts());
        Assert.Contains("ChallengeRankTextUi: " + Str(224), host.Texts());
    }

    [Fact]
    public void PagesSwitchByNameLightTheirTabRememberSubPagesAndGetSelectMessages()
    {
        var host = Setup.Menu();
        // The probe sits on the mask page's object, so it receives that page's messages.
        var probe = GameHost.Find<MaskManager>().gameObject.AddComponent<PageProbe>();
        GameHost.Call("PageManager.Select", "Mask");
        // Tab 1 lights for the mask page; only the selected page's canvas is enabled and home's is
        // turned off.
        Assert.True(Game.bottomMenu[1].bottomBarObj.activeSelf);
        Assert.False(Game.bottomMenu[0].bottomBarObj.activeSelf);
        Assert.True(probe.GetComponent<Canvas>().enabled);
        Assert.False(GameHost.Find<MenuManager>().GetComponent<Canvas>().enabled);
        GameHost.Call("PageManager.Select", "ShopDia");
        Assert.False(probe.GetComponent<Canvas>().enabled);
        Assert.Equal(new[] { "select", "unselect" }, probe.got);
        // Character and Shop open the sub-page last shown under them, Mask and ShopDia; Shop
        // lights tab 2.
        GameHost.Call("PageManager.Select", "Character");
        Assert.Equal("Mask", Page);
        GameHost.Call("PageManager.Select", "Shop");
        Assert.Equal("ShopDia", Page);
        Assert.True(Game.bottomMenu[2].bottomBarObj.activeSelf);

        // A page asked for during a match opens when the menu is back.
        PageManager.RegistNextSelect("Quest");
        Reenter(host);
        Assert.Equal("Quest", Page);
        // Quest lights tab 7.
        Assert.True(Game.bottomMenu[7].bottomBarObj.activeSelf);
    }

    [Fact]
    public void LockedMapAlerts204AndAnOpenMapOpensItsStages()
    {
        // Only map 1 is open, so map 2 alerts 204 and leaves the page at Home.
        Setup.Menu(Fields("challenge_map_index", "1"));
        GameHost.Call("MenuManager.GoMap", "2");
        Assert.True(Game.isAlertOn);
        Assert.Equal(Str(204), Game.alertText.text);
        Assert.Equal("Home", Page);
        GameHost.Call("MenuManager.GoMap", "1");
        Assert.Equal(1, DataMap.CurrentMap.index);
        Assert.Equal("Stage", Page);
    }

    [Fact]
    public void EscapeClosesTheTopmostThingFirstAndOnHomeTogglesTheQuitConfirm()
    {
        var host = Setup.Menu();
        // Each press runs a tenth of a second so the key is handled before the next check.
        void Escape() { Input.PressKey(KeyCode.Escape); host.Run(0.1f); }
        // Four layers are opened: the Stage page, a user profile, an alert and the quit panel.
        // Escape closes them newest first, then walks from Stage to Story to Home, and on Home
        // toggles the quit confirm.
        GameHost.Call("PageManager.Select", "Stage");
        GameHost.Call("UserProfile.Get", "1");
        GameHost.Call("GameManager.Alert", "x");
        GameHost.Call("AllPanelController.OnOffQuitPanel");
        Escape();
        Assert.False(Game.quitConfirmPanelObj.activeSelf);
        Assert.True(Game.isAlertOn);
        Escape();
        Assert.False(Game.isAlertOn);
        Assert.True(UserProfile.Instance.rootCanvas.enabled);
        Escape();
        Assert.False(UserProfile.Instance.rootCanvas.enabled);
        Assert.Equal("Stage", Page);
        Escape();
        Assert.Equal("Story", Page);
        Escape();
        Assert.Equal("Home", Page);
        Escape();
        Assert.True(Game.quitConfirmPanelObj.activeSelf);
        Escape();
        Assert.False(Game.quitConfirmPanelObj.activeSelf);
        // Escape from the nickname page leads to Setting.
        GameHost.Call("PageManager.Select", "Nickname");
        Escape();
        Assert.Equal("Setting", Page);
    }

    [Fact]
    public void AlertShowsItsTextAndALaterOneWaitsItsTurn()
    {
        var host = Setup.Menu();
        // The second alert waits until the first is closed; closing the last hides the alert text
        // altogether.
        GameHost.Call("GameManager.Alert", "first");
        GameHost.Call("GameManager.Alert", "second");
        Assert.Contains("alertText: first", host.Texts());
        GameHost.Call("GameManager.CloseAlert");
        Assert.Contains("alertText: second", host.Texts());
        GameHost.Call("GameManager.CloseAlert");
        Assert.False(Game.isAlertOn);
        Assert.DoesNotContain(host.Texts(), t => t.StartsWith("alertText"));
    }

    /// <summary>
    /// An empty name gives 242 and nine characters give 243; the saved nickname stays empty either
    /// way.
    /// </summary>
    [Theory]
    [InlineData("", 242)]
    [InlineData("NineChars", 243)]
    public void NicknameMustHaveOneToEightCharacters(string name, int alert)
    {
        var host = Setup.Menu();
        Rename(host, name);
        Assert.Equal(Str(alert), Game.alertText.text);
        Assert.Equal("", Setup.Account()["nickname"]);
    }

    [Fact]
    public void FirstNicknameIsFreeAndShownOnTheNextLoadThenAChangeCosts100Diamonds()
    {
        // The first name is free and the cash button hidden. After a reload the button shows, a
        // rename takes 100 of 150 diamonds, and a third rename with 50 left fails with 33, keeping
        // Hero2.
        var host = Setup.Menu(Fields("cash", "150", "current_stage_index", "7"));
        Assert.False(GameHost.Find<NickNameManager>().cashBtn.activeSelf);
        Rename(host, "Hero");
        Assert.Equal("Hero", Setup.Account()["nickname"]);
        Assert.Equal("150", Setup.Account()["cash"]);

        host = Reload();
        Assert.Equal("Hero", Game.nickname);
        Assert.Equal("Home", Page);
        Assert.True(GameHost.Find<NickNameManager>().cashBtn.activeSelf);
        Rename(host, "Hero2");
        Assert.Equal("Hero2", Setup.Account()["nickname"]);
        Assert.Equal("50", Setup.Account()["cash"]);
        Assert.Equal(50, Game.Cash);

        Rename(host, "Hero3");
        Assert.Equal(Str(33), Game.alertText.text);
        Assert.Equal("Hero2", Setup.Account()["nickname"]);
    }

    [Fact]
    public void SettingTogglesFlipAndKeepTheirChoiceInPlayerPrefs()
    {
        var host = Setup.Menu();
        var names = new[] { "ImageChangeByCondition", "DamageEffectOnOffBtn", "SoundOnOffBtn", "VibrateOnOffBtn" };
        GameHost.Call("PageManager.Select", "Setting");
        foreach (var name in names)
        {
            // All four toggles start on; one click turns each off.
            var toggle = (ImageChangeByCondition)GameHost.Find(name);
            Assert.True(toggle.Condition);
            toggle.GetComponent<Button>().onClick.Invoke();
            Assert.False(toggle.Condition);
        }
        // Sound and vibration keep their off state as 0 in PlayerPrefs.
        Assert.Equal(0, PlayerPrefs.GetInt(Const.SOUND_ON, 1));
        Assert.Equal(0, PlayerPrefs.GetInt(Const.VIBRATE_ON, 1));

        // After reentering, every toggle and the flags it drives read off.
        Reenter(host);
        Assert.All(names, name => Assert.False(((ImageChangeByCondition)GameHost.Find(name)).Condition));
        Assert.False(MainManager.Instance.IsShakeCamera());
        Assert.False(MainManager.Instance.IsDamageNumberOn);
        Assert.False(Game.IsSoundOn);
        Assert.False(Game.IsVibrateOn);
    }

    [Fact]
    public void ATallScreenSendsTheMenuToScreenBan()
    {
        var host = Setup.Menu();
        // GAME_SCREEN sets a 720x1280 screen; it is cleared in finally so later tests get the
        // default.
        Environment.SetEnvironmentVariable("GAME_SCREEN", "720x1280");
        try
        {
            Reenter(host);
            Assert.Equal("ScreenBan", host.Scene);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SCREEN", null);
        }
    }

    [Fact]
    public void MemberIdShowsOnceTheAccountIsLoaded()
    {
        var host = Setup.Menu();
        Assert.Contains("idText: " + Setup.Account()["mb_no"], host.Texts());
    }

    [Fact]
    public void CafeIconOpensTheCafeInTheGameLanguage()
    {
        Setup.Menu();
        GameHost.Call("CafeIcon.CafeUrlOpen");
        // The link is the base URL plus the current language's name.
        Assert.Equal(Const.URL_BASE + "link/cafe.php?clientLanguage=English", Application.lastOpenedURL);
    }
}
