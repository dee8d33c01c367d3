/*
 * Boots the game through GameHost against its game server and checks startup: language files, the
 * server list and its character preview, choosing a server or language, and the logo. The assembly
 * attribute turns off xUnit parallel runs, because tests share static singletons, GameHost.Server
 * and the GAME_SERVER environment variable. Boot clears the server's accounts before running, so
 * the preview shows a blank character. Tests that seed accounts or repoint GAME_SERVER build a new
 * GameHost after doing so. They restore the variable in finally blocks.
 */
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Language set-up, the server list, server and language choice, and the logo.</summary>
public class StartupTests
{
    /// <summary>
    /// Accounts are cleared after Start but before the 3 s run, so the startup requests find none.
    /// </summary>
    static GameHost Boot()
    {
        var host = GameHost.Start();
        GameHost.Server.Accounts.Clear();
        host.Run(3);
        return host;
    }

    [Fact]
    public void LanguageSetUpLoadsFiveFilesAndTakesTheSystemLanguage()
    {
        Boot();
        Assert.True(LocalizeManager.instance.languageSettingComplete);
        // The host's system language is expected to be English.
        Assert.Equal(SystemLanguage.English, LocalizeManager.instance.currentLanguage);
        Assert.Equal(5, LocalizeManager.instance.languageDic.Count);
    }

    [Fact]
    public void ServerListMakesAButtonPerRowAndPreviewsBlankCharacter()
    {
        var host = Boot();
        var sm = ServerManager.Instance;
        Assert.True(sm.loadingComplete);
        Assert.True(sm.serverList.Count >= 3);
        Assert.Equal(sm.serverList.Count, GameHost.Find<ServerPanel>().btnList.Count);
        // With no accounts, the third row of the list is the default server.
        Assert.Equal(sm.serverList[2].serverId, sm.currentServerId);
        Assert.Contains("levelText: lv.0", host.Texts());
    }

    [Fact]
    public void PreviewShowsTheNewestCharacterAmongTheServers()
    {
        GameHost.Start();
        GameHost.Server.Accounts.Clear();
        // Both characters belong to the same device on different servers. The one with the later
        // last_play_at should be previewed.
        GameHost.Server.CreateAccount("s1", "device-0001", new Dictionary<string, string> { { "nickname", "Old" }, { "level", "3" }, { "last_play_at", "2026-01-01 10:00:00" } });
        GameHost.Server.CreateAccount("s2", "device-0001", new Dictionary<string, string> { { "nickname", "Hero" }, { "level", "7" }, { "last_play_at", "2026-02-01 10:00:00" } });
        // The GameHost is built after seeding, so the startup requests see both accounts.
        var host = new GameHost();
        host.Run(3);
        // s2 is the newer character and sits in row 1.
        Assert.Equal(1, ServerManager.Instance.currentServerIndex);
        Assert.Equal("s2", ServerManager.Instance.currentServerId);
        Assert.Contains("nicknameText: Hero", host.Texts());
        Assert.Contains("levelText: lv.7", host.Texts());
    }

    [Fact]
    public void ServerChoiceSwitchesServerBaseAndCharacter()
    {
        var host = Boot();
        var panel = GameHost.Find<ServerPanel>();
        var other = panel.btnList[0];
        // The first call opens the list and shows every button. The second call picks row 0.
        GameHost.Call("ServerChangeBtn#0.Btn");
        Assert.True(panel.btnList.TrueForAll(b => b.gameObject.activeSelf));
        GameHost.Call("ServerChangeBtn#0.Btn");
        Assert.Equal(other.data.serverId, ServerManager.Instance.currentServerId);
        // The request base is built from the chosen row's load balancer address.
        Assert.Equal("http://" + other.data.loadbalancerUrl + "/ver18/", ServerManager.Instance._URL_BASE);
        // Picking a server closes the list again.
        Assert.False(panel.btnList[1].gameObject.activeSelf);
    }

    [Fact]
    public void ShortListWithAFailingServerStillCompletes()
    {
        // A temporary data folder holds a one-file server list. Each row has tab-separated id,
        // address, name, region and status.
        var dir = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(dir, "base"));
        // Two servers; the second one's identity request finds no page.
        File.WriteAllText(Path.Combine(dir, "base", "Url_English.data"),
            "s1\tserver1.example\tServer 1\tAsia\tOK\ns2\tserver2.example/x?\tServer 2\tJapan\tOK\n");
        // Port 0 lets the operating system choose a free port, which other.Port then reports.
        var other = new GameServer(dir, 0);
        other.Start();
        GameHost.Start();
        var server = Environment.GetEnvironmentVariable("GAME_SERVER");
        try
        {
            // Repoints the game at the second server. The finally block restores the old value,
            // stops the server and deletes the folder.
            Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + other.Port);
            new GameHost().Run(3);
            var sm = ServerManager.Instance;
            Assert.True(sm.loadingComplete);
            // s2 is still selected and loading still completes, even though its identity request
            // fails.
            Assert.Equal("s2", sm.currentServerId);
            GameHost.Call("ServerChangeBtn#0.Btn");
            GameHost.Call("ServerChangeBtn#0.Btn");
            Assert.Equal("s1", sm.currentServerId);
            GameHost.Call("ServerChangeBtn#1.Btn");
            GameHost.Call("ServerChangeBtn#1.Btn");
            Assert.Equal("s2", sm.currentServerId);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", server);
            other.Stop();
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void UnreadableServerListShowsTheNetworkErrorPanel()
    {
        GameHost.Start();
        var server = Environment.GetEnvironmentVariable("GAME_SERVER");
        try
        {
            // The server list can't be read from this loopback port, so startup has to fail into
            // the error panel.
            Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:1");
            new GameHost().Run(3);
            Assert.True(ServerManager.Instance.networkErrorPanelObj.activeSelf);
            Assert.False(ServerManager.Instance.loadingComplete);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", server);
        }
    }

    [Fact]
    public void LanguageChangeSetsLanguageAndLabels()
    {
        Boot();
        // Opens the language list, then picks row 0, which is Korean.
        GameHost.Call("LanguageChangeBtn#0.Btn");
        GameHost.Call("LanguageChangeBtn#0.Btn");
        Assert.Equal(SystemLanguage.Korean, LocalizeManager.instance.currentLanguage);
        var panel = GameHost.Find<LanguagePanel>();
        // The 414 label shows its localized text followed by ": ".
        Assert.Equal(LocalizeManager.instance.GetString(414) + ": ", panel.localize414.text);
        Assert.Equal(LocalizeManager.instance.GetString(85), panel.localize85.text);
    }

    [Fact]
    public void LogoFadesOnceReadyAndHidesOnItsEvent()
    {
        Boot();
        var logo = GameHost.Find<LogoScene>();
        Assert.Equal("Fadeout", logo.anim.currentState);
        // Calls the animation event directly. It hides the logo object.
        GameHost.Call("LogoScene.ActiveFalse");
        Assert.False(logo.gameObject.activeSelf);
    }
}
