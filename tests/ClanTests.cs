/*
 * Exercises the clan page against the in-process game server, which holds the accounts and clans
 * of every player. Menu starts the local player and empties the server's clan list. Found pays for
 * a clan through the found dialog, Other adds more server accounts, and LoginAs restarts the game
 * as one of them while keeping the server's state. Changes made straight on the server, such as
 * chat lines, joins or pool diamonds, reach the open page only when it polls. For that reason
 * tests advance time by five seconds or more before checking.
 */
using Example;
using UnityEngine;
using Xunit;

/// <summary>Clans: found, find and join, invite, chat, donate, the pool's buys, settings, kick, leave, profiles.</summary>
public class ClanTests
{
    static ClanManager Page => ClanManager.Instance;
    /// <summary>
    /// Looked up on each use, so it reflects the server's current clan for the local account.
    /// </summary>
    static Clan Mine => GameHost.Server.Clans.Of(Setup.Account());
    static string Alert => GameManager.Instance.alertText.text;
    static string Local(int id) => LocalizeManager.instance.GetString(id);

    /// <summary>Level 106, 1000 diamonds, 3000 tokens by default; no clans on the server yet.</summary>
    static GameHost Menu(string cash = "1000", string exp = "40000000", string tokens = "3000")
    {
        var host = Setup.Menu(new Dictionary<string, string> { { "exp_string", exp }, { "cash", cash }, { "maskToken", tokens }, { "nickname", "Lead" } });
        // Clearing the list makes each test start with no clans, whatever earlier tests founded on
        // GameHost.Server.
        GameHost.Server.Clans.All.Clear();
        GameHost.Call("PageManager.Select", "Clan");
        return host;
    }

    /// <summary>As the found dialog: open, type the name and message, pay.</summary>
    static GameHost Found(bool byToken = false)
    {
        var host = Menu();
        GameHost.Call("ClanManager.FoundOpen");
        // Input field 0 takes the clan name and field 1 its message. Both are set before paying.
        Page.clanFoundInputFields[0].text = "Wolves";
        Page.clanFoundInputFields[1].text = "Hello";
        // From the default 1000 diamonds or 3000 tokens, founding leaves 200 diamonds or 1000
        // tokens, so it costs 800 diamonds or 2000 tokens.
        GameHost.Call(byToken ? "ClanManager.FoundByToken" : "ClanManager.FoundByDia");
        host.Run(1);
        return host;
    }

    /// <summary>Another player of this server (level 5), in the clan when given.</summary>
    static Dictionary<string, string> Other(string device, string nickname, Clan clan = null)
    {
        var acc = GameHost.Server.CreateAccount(Setup.Server, device, new Dictionary<string, string> { { "nickname", nickname }, { "level", "5" } });
        // This join goes straight to the server, so the local page shows the new member only after
        // its next poll.
        if (clan != null) GameHost.Server.Clans.Join(clan, acc, 0);
        return acc;
    }

    /// <summary>Starts the game on another device, keeping the server's accounts and clans.</summary>
    static GameHost LoginAs(string device)
    {
        var host = GameHost.Start();
        // The device id is set before the first Run so that the start logs in as that device's
        // account.
        SystemInfo.deviceUniqueIdentifier = device;
        host.Run(2);
        GameHost.Call("LoadingManager2.StartLoading");
        // Waits one simulated second at a time, up to 30 seconds, until the NewMenu scene is
        // loaded.
        for (int i = 0; i < 30 && host.Scene != "NewMenu"; i++) host.Run(1);
        GameHost.Call("PageManager.Select", "Clan");
        host.Run(1);
        return host;
    }

    /// <summary>
    /// Passing true also counts inactive rows.
    /// </summary>
    static ClanMemberList[] Members => Page.memberContent.GetComponentsInChildren<ClanMemberList>(true);

    [Fact]
    public void NoClanShowsFoundAndFindAndFoundingIsRefusedBelowLevelOrShort()
    {
        Menu(exp: "0");
        Assert.True(Page.noClanWrap.activeSelf && !Page.haveClanWrap.activeSelf);
        GameHost.Call("ClanManager.FoundOpen");
        // Below the level limit the dialog stays closed. The alert is format string 360 filled
        // with 100.
        Assert.Equal(string.Format(Local(360), 100), Alert);
        Assert.False(Page.clanFound.enabled);

        // A second Menu restarts with 100 diamonds and 5 tokens, so both ways of paying are
        // refused and no clan is made.
        Menu(cash: "100", tokens: "5");
        GameHost.Call("ClanManager.FoundOpen");
        GameHost.Call("ClanManager.FoundByDia");
        Assert.Equal(Local(33), Alert);
        GameHost.Call("GameManager.CloseAlert");
        GameHost.Call("ClanManager.FoundByToken");
        Assert.Equal(Local(55), Alert);
        Assert.Empty(GameHost.Server.Clans.All);
    }

    [Fact]
    public void FoundingMakesTheLeaderAndTheOpenPageIsPolledEvery5Seconds()
    {
        var host = Found();
        Assert.Equal("200", Setup.Account()["cash"]);
        // The founder is stored with clan position 10 and sees the settings button; the clan shows
        // 1 of 8 members.
        Assert.Equal("10", Setup.Account()["clan_position"]);
        Assert.True(Page.haveClanWrap.activeSelf && Page.btnSetting.activeSelf);
        Assert.Contains("textMemberCount: 1/8", host.Texts());
        Assert.StartsWith("Wolves", Page.textName.text);

        var bob = Other("device-0002", "Bob", Mine);
        GameHost.Server.Clans.Chat(Mine, bob, "yo", 0, "-1");
        // Five seconds bring a poll that picks up Bob and his line. After switching to Home, six
        // more seconds pass and the later line is never listed.
        host.Run(5);
        Assert.Equal("2/8", Page.textMemberCount.text);
        Assert.Contains("innerText: yo", host.Texts());
        GameHost.Call("PageManager.Select", "Home");
        GameHost.Server.Clans.Chat(Mine, bob, "late", 0, "-1");
        host.Run(6);
        Assert.Equal(1, Page.chatContent.GetComponentsInChildren<ChatList>().Length);
    }

    [Fact]
    public void FindListsJoinableClansAndJoinsOne()
    {
        var host = Menu(exp: "0");
        // Three clans are set up: one open from level 0, one needing level 50, and one full at a
        // maximum of one member.
        var open = GameHost.Server.Clans.Found(Other("device-0002", "Bob"), "Open", "", 0, GameHost.Server.Now);
        GameHost.Server.Clans.Found(Other("device-0003", "Cid"), "High", "", 50, GameHost.Server.Now);
        GameHost.Server.Clans.Found(Other("device-0004", "Dan"), "Full", "", 0, GameHost.Server.Now).member_max_count = 1;
        GameHost.Call("ClanManager.FindOpen");
        host.Run(1);
        var rows = Page.joinListTransform.GetComponentsInChildren<ClanList>();
        // The full clan is not listed; the one above the player's level is, without Join.
        Assert.Equal(2, rows.Length);
        // For a player at exp 0, the level-50 clan is listed without a Join button.
        Assert.False(rows.Single(r => r.clan_id != open.clan_id).btnJoin.activeSelf);
        rows = rows.Where(r => r.clan_id == open.clan_id).ToArray();
        Assert.True(rows[0].btnJoin.activeSelf);

        rows[0].OnClickJoin();
        host.Run(1);
        // Joining stores the clan id. As a plain member the player sees no settings button and no
        // kick buttons.
        Assert.Equal(open.clan_id.ToString(), Setup.Account()["clan_id"]);
        Assert.True(Page.haveClanWrap.activeSelf);
        Assert.False(Page.btnSetting.activeSelf);
        Assert.DoesNotContain(Members, m => m.btnFire.activeSelf);
    }

    [Fact]
    public void JoinIsRefusedWhenTheClanIsFullOrTheLevelTooLow()
    {
        var host = Menu(exp: "0");
        var high = GameHost.Server.Clans.Found(Other("device-0002", "Bob"), "High", "", 50, GameHost.Server.Now);
        var full = GameHost.Server.Clans.Found(Other("device-0003", "Cid"), "Full", "", 0, GameHost.Server.Now);
        full.member_max_count = 1;
        GameHost.Call("NetworkingManager.ClanJoin", full.clan_id.ToString(), "false");
        host.Run(1);
        // These refusals come back as plain text, not localized strings. The player stays at clan
        // id -1 both in memory and in the stored record.
        Assert.Equal("clan is full", Alert);
        GameHost.Call("GameManager.CloseAlert");
        GameHost.Call("NetworkingManager.ClanJoin", high.clan_id.ToString(), "false");
        host.Run(1);
        Assert.Equal("level too low", Alert);
        Assert.Equal(-1, ClanManager.clanId);
        Assert.Equal("-1", Setup.Account()["clan_id"]);
    }

    [Fact]
    public void InviteByMemberIdOnceThenJoinFromTheMail()
    {
        var host = Found();
        Other("device-0002", "Bob");
        // Inviting the same member id twice gives two different alerts, 365 and then 364, and a
        // non-numeric id gives 363. Each alert is closed before the next try.
        foreach (var (input, alert) in new[] { ("2", Local(365)), ("2", Local(364)), ("x", Local(363)) })
        {
            Page.inviteMbNoInput.text = input;
            GameHost.Call("ClanManager.Invite");
            host.Run(1);
            Assert.Equal(alert, Alert);
            GameHost.Call("GameManager.CloseAlert");
        }
        var clanId = Mine.clan_id;

        // Bob's restarted game finds the invite in his mails. Accepting it puts him in the clan,
        // which then lists two members.
        LoginAs("device-0002");
        GameHost.Call("Mail_ClanInvite.OkBtn");
        new GameHost().Run(1);
        Assert.Equal(clanId, ClanManager.clanId);
        Assert.Equal(2, Members.Length);
    }

    [Fact]
    public void ChatLinesComeOldestFirstGroupedWithOwnOnTheRight()
    {
        var host = Found();
        var bob = Other("device-0002", "Bob", Mine);
        // The local line is sent through the page before the two server lines, so it is the
        // oldest.
        GameHost.Call("ClanManager.SubmitChat", "hi");
        GameHost.Server.Clans.Chat(Mine, bob, "yo", 0, "-1");
        GameHost.Server.Clans.Chat(Mine, bob, "again", 0, "-1");
        host.Run(6);
        var lines = Page.chatContent.GetComponentsInChildren<ChatList>();
        Assert.Equal(new[] { "hi", "yo", "again" }, lines.Select(l => l.innerText.text));
        // Own lines sit at x -15 and other players' lines at 15.
        Assert.Equal(new[] { -15f, 15f, 15f }, lines.Select(l => l.rect.anchoredPosition.x));
        Assert.Equal("Bob", lines[1].nameText.text);
        // A line from the same sender as the line before it has no name text; only the first line
        // of a run shows the name.
        Assert.Null(lines[2].nameText);
    }

    [Fact]
    public void DonatingPutsTwoHundredDiamondsIntoThePool()
    {
        var host = Found();
        // Donating takes the 200 diamonds left after founding. The second try, with none left, is
        // refused, and the pool stays at 200.
        GameHost.Call("ClanManager.Donate");
        host.Run(1);
        Assert.Equal(0, GameManager.Instance.Cash);
        Assert.Equal("200", Page.textClanDia.text);
        Assert.Contains("innerText: " + string.Format(Local(423), 200), host.Texts());
        GameHost.Call("ClanManager.Donate");
        host.Run(1);
        Assert.Equal(Local(33), Alert);
        Assert.Equal(200, Mine.dia);
    }

    [Fact]
    public void ThePoolBuysARuneBoxTheEmblemAndMoreMembers()
    {
        var host = Found();
        Mine.dia = 1000;
        // The pool was changed on the server, so five seconds let the page poll the new value
        // before buying.
        host.Run(5);
        GameHost.Call("ClanManager.BuyRuneBox");
        host.Run(1);
        Assert.NotEqual("", Setup.Account()["obtain_rune_data"]);
        GameHost.Call("ClanManager.ChangeMark");
        host.Run(1);
        // The rune box and the emblem change together took 340 of the 1000.
        Assert.Equal(660, Mine.dia);
        // Expanding costs (max - 7) * 100.
        GameHost.Call("ClanManager.Expand");
        // At the default maximum of 8, the first expansion costs (8 - 7) * 100 = 100. At 9 the
        // next one is priced at 200.
        host.Run(1);
        Assert.Equal(9, Mine.member_max_count);
        Assert.Equal("200", Page.textExpandPrice.text);
        Mine.dia = 150;
        host.Run(5);
        // 150 is short of 200, so the expansion is refused and the maximum stays at 9.
        GameHost.Call("ClanManager.Expand");
        host.Run(1);
        Assert.Equal(Local(33), Alert);
        Assert.Equal(9, Mine.member_max_count);
    }

    [Fact]
    public void OnlyTheLeaderEditsTheSettingsAndKicks()
    {
        var host = Found();
        var clan = Mine;
        Other("device-0002", "Bob", clan);
        Other("device-0003", "Cid", clan);
        GameHost.Call("ClanManager.SettingOpen");
        Page.clanSettingMessage.text = "Strong only";
        // Pointer down with 10, a tenth of a second, then pointer up sets the minimum level to 10;
        // Setting then saves it together with the message.
        GameHost.Call("ClanManager.MinLevelPointerDown", "10");
        host.Run(0.1f);
        GameHost.Call("ClanManager.MinLevelPointerUp");
        GameHost.Call("ClanManager.Setting");
        host.Run(1);
        Assert.Equal(("Strong only", 10), (clan.message, clan.min_level));
        Assert.Equal("Lv.10", Page.textMinChallengeLevel.text);

        var bob = Members.Single(m => m.nickname == "Bob");
        // The leader's own row has no kick button, while other members' rows do.
        Assert.False(Members.Single(m => m.nickname == "Lead").btnFire.activeSelf);
        Assert.True(bob.btnFire.activeSelf);
        bob.OnClickFire();
        // Firing Bob through his row and the confirm call takes three members down to 2/8.
        GameHost.Call("ClanManager.Fire");
        host.Run(1);
        Assert.Equal("2/8", Page.textMemberCount.text);

        LoginAs("device-0003");
        Assert.False(Page.btnSetting.activeSelf);
        Assert.DoesNotContain(Members, m => m.btnFire.activeSelf);
        // Called straight through the network method by a non-leader, the setting change is
        // refused with "leader only", and the message is kept.
        GameHost.Call("NetworkingManager.ClanSetting", "mine", "0", "false");
        new GameHost().Run(1);
        Assert.Equal("leader only", Alert);
        Assert.Equal("Strong only", clan.message);
    }

    [Fact]
    public void LeavingShowsNoClanAgain()
    {
        var host = Found(byToken: true);
        // Founding by token leaves 1000 of the 3000 tokens.
        Assert.Equal("1000", Setup.Account()["maskToken"]);
        GameHost.Call("ClanManager.Exit");
        host.Run(1);
        Assert.True(Page.noClanWrap.activeSelf && !Page.haveClanWrap.activeSelf);
        Assert.Equal("-1", Setup.Account()["clan_id"]);
        // When the only member leaves, the clan is removed from the server.
        Assert.Empty(GameHost.Server.Clans.All);
    }

    [Fact]
    public void ASecondStartWithGameServerSetPlaysOnTheRunningServer()
    {
        Found();
        var running = GameHost.Server;
        // With GameHost.Server cleared, the second start must still list the clan held by the
        // running server. The finally block restores the field for later tests.
        GameHost.Server = null;
        try
        {
            var host = LoginAs("device-0002");
            Assert.Null(GameHost.Server);
            GameHost.Call("ClanManager.FindOpen");
            host.Run(1);
            Assert.Equal("Wolves", running.GetClan(Assert.Single(Page.joinListTransform.GetComponentsInChildren<ClanList>()).clan_id).name);
        }
        finally { GameHost.Server = running; }
    }

    [Fact]
    public void AMemberRowOpensThatPlayersProfile()
    {
        var host = Found();
        Other("device-0002", "Bob", Mine);
        // Five seconds let the poll add Bob as the second row, index 1.
        host.Run(5);
        Assert.Equal("Bob", Members[1].nickname);
        // As the command loop taps a row: the PointerEventData parameter is passed as null.
        Assert.Equal("called ClanMemberList#1.OnPointerClick", Assert.Single(host.Command("call ClanMemberList#1.OnPointerClick null")));
        host.Run(1);
        Assert.True(UserProfile.Instance.rootCanvas.enabled);
        Assert.Contains("nicknameText: Bob", host.Texts());
    }
}
