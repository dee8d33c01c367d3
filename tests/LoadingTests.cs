/*
 * Checks start-up. Boot starts the game on an emptied server store with a fixed clock and an
 * optional account tied to the test device. StartLoading presses start and waits for the loading
 * scene to end. The tests then watch the progress label, spot-check the loaded tables, balances
 * and timers, and follow login alerts, the ban scene and the networking-error scene, including
 * under a comma-decimal culture. The culture and language changes are put back in finally blocks.
 */
using System.Globalization;
using Example;
using ScottGarland;
using Xunit;

/// <summary>Start-up loading: the tables, join or load of the account, login messages and errors.</summary>
public class LoadingTests
{
    /// <summary>The start screen with a fresh server store whose clock says 2026-12-01 at the given hour; no account is seeded when null.</summary>
    internal static GameHost Boot(Dictionary<string, string> account = null, int hour = 10)
    {
        // The store is emptied before seeding so an account left by an earlier test cannot be
        // loaded instead.
        var host = GameHost.Start();
        GameHost.Server.Accounts.Clear();
        // hour picks the time of day on the fixed date; the hot-time test passes 14.
        GameHost.Server.Clock = () => new DateTime(2026, 12, 1, hour, 0, 0);
        if (account != null) GameHost.Server.CreateAccount(Setup.Server, Setup.Device, account);
        host.Run(2);
        return host;
    }

    internal static void StartLoading(GameHost host)
    {
        GameHost.Call("LoadingManager2.StartLoading");
        // Waits at most 30 simulated seconds for the scene to leave Loading, then one more second
        // for the next scene to start.
        for (int i = 0; i < 30 && host.Scene == "Loading"; i++) host.Run(1);
        host.Run(1);
    }

    [Fact]
    public void EveryTableLoadsInTurnAsTheLabelGoesFrom20To84Percent()
    {
        var host = Boot(new Dictionary<string, string>());
        var label = GameHost.Find<LoadingManager2>().loadingText;
        // The label is sampled every 0.02 seconds and each change is recorded once, so every step
        // shows even when several land close together; empty labels are left out of the
        // comparison.
        GameHost.Call("LoadingManager2.StartLoading");
        var seen = new List<string>();
        while (host.Scene == "Loading")
        {
            if (seen.Count == 0 || seen[^1] != label.text) seen.Add(label.text);
            host.Run(0.02f);
        }
        Assert.Equal(new[] { "20%", "24%", "27%", "33%", "35%", "42%", "45%", "50%", "57%", "59%", "60%", "61%", "62%",
            "66%", "72%", "76%", "78%", "80%", "81%", "82%", "83%", "84%" }, seen.Where(s => s != "").ToArray());
        // After loading, a few tables are spot-checked: map count, one skill id, cape count, a
        // single hot-time entry and the level reached with 3000 experience.
        Assert.Equal(3, DataMap.Count);
        Assert.Equal("argu", DataSkill.GetAt(19).id);
        Assert.Equal(5, DataCape.Count);
        Assert.Single(DataEventExpHotTime.ExpHotTimeList);
        Assert.Equal(4, GameManager.Instance.GetLevelUpNum(new BigInteger("3000")));
    }

    [Fact]
    public void UnknownDeviceJoinsWithTheStartingBalancesAndOpensTheMenu()
    {
        // With no fields the device is unknown to the server, so a new member is joined; its
        // member number must match the stored mb_no.
        var host = Setup.Menu();
        Assert.Equal("NewMenu", host.Scene);
        var gm = GameManager.Instance;
        Assert.Equal(int.Parse(Setup.Account()["mb_no"]), gm.MemberNo);
        Assert.Equal(200, gm.Coin);
        Assert.Equal(5, gm.TrollToken);
        Assert.Equal(1, gm.Level);
        Assert.Equal(0, DeckManager.maxDeckIndex);
        Assert.Equal(1, DataSkill.UnlockLevel);
        Assert.Contains("coinText: 200", host.Texts());
    }

    [Fact]
    public void HeldAccountLoadsItsBalancesEquipmentRunesBoxesAndTimers()
    {
        // Timer keys hold end times in Unix seconds, here 7200 and 1200 seconds after 10:00 on the
        // fixed date; the ranges allow up to 10 seconds spent loading.
        long now = UserEndpoints.Unix(new DateTime(2026, 12, 1, 10, 0, 0));
        // Each entry puts its index in front of this row, giving 13 columns.
        const string row = "\t1\t0\t50000\t2\t0.5\t1\t1\t1\t1\t1\t-1\t-1\t\n";
        var host = Setup.Menu(new Dictionary<string, string>
        {
            { "coin", "123456" }, { "cash", "777" }, { "maskToken", "42" }, { "exp_string", "1500" },
            { "obtain_mask_data", "0" + row + "1" + row }, { "obtain_mask_used_index", "1" },
            { "obtain_glove_data", "2" + row }, { "obtain_glove_used_index", "0" },
            { "obtain_cape_data", "3" + row }, { "obtain_cape_used_index", "0" },
            { "obtain_pet_data", "1\t2\n" }, { "pet_used_index", "0" },
            { "obtain_rune_data", "0,1,0.5,0,-1,-1\n3,2,0.2,0,-1,-1\n" }, { "obtain_box_data", "0\t3\n1\t-1\n" },
            { "package_end_4", (now + 7200).ToString() }, { "ad_dia_end", (now + 1200).ToString() },
        });
        var gm = GameManager.Instance;
        // 1500 experience gives level 4.
        Assert.Equal((123456L, 777, 42, "1500", 4), (gm.Coin, gm.Cash, gm.TrollToken, gm.Exp.ToString(), gm.Level));
        Assert.Equal((2, 1), (DataObtainMask.Count, DataObtainMask.UseIndex));
        Assert.Equal(3, DataObtainCape.UsedCape().Data.index);
        Assert.Equal(2, DataObtainGlove.UsedGlove().Data.index);
        Assert.Equal(1, DataObtainPet.UsedPet().Data.index);
        Assert.Equal(2, RuneManager.dataObtainRuneList.Count);
        // Carriage returns are removed before comparing so the line-ending style of the save
        // cannot fail the test.
        Assert.Equal("0\t3\n1\t-1\n", DataObtainBox.SaveData.Replace("\r", ""));
        Assert.InRange(DataPackage.remainSecondsByStartId(4), 7190, 7200);
        Assert.InRange(UnityAdsController.remainSecondsRewardDia, 1190, 1200);
        Assert.Contains("coinText: " + LocalizeManager.GetNumText(123456), host.Texts());
        // Past the last unit, the last unit takes the rest.
        Assert.Equal("10000.00V", LocalizeManager.GetNumText(new BigInteger("1" + new string('0', 92))));
    }

    [Fact]
    public void NineColumnRowsOfAnOlderSaveKeepTheirOptions()
    {
        // A nine-column row lacks the last four columns; its distinct value 0.9 is still read and
        // the challenge level falls back to -1.
        const string row = "0\t1\t0\t50000\t2\t0.9\t1\t1\t1\n";
        Setup.Menu(Setup.Fields("obtain_mask_data", row, "obtain_glove_data", row, "obtain_cape_data", row));
        Assert.Equal((0.9f, -1), (DataObtainMask.Get(0).DistinctValue, DataObtainMask.Get(0).ChallengeLevel));
        Assert.Equal(0.9f, DataObtainGlove.Get(0).DistinctValue);
        Assert.Equal(0.9f, DataObtainCape.Get(0).DistinctValue);
    }

    [Fact]
    public void TablesAndServerNumbersReadTheSameUnderACommaDecimalCulture()
    {
        // The culture is process-wide, so it is put back in finally even when an assertion fails.
        var culture = CultureInfo.CurrentCulture;
        try
        {
            // de-DE writes decimals with a comma, so any parse or format that followed the current
            // culture would misread 0.5, 1.5 or 2.5.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Setup.Menu(Setup.Fields("obtain_rune_data", "0,1,0.5,0,-1,-1\n"));
            Assert.Equal(1f, DataPoint.CurrentAttackSpeed);
            Assert.Equal(1f, DataSkill.GetAt(0).CurrentDamage);
            Assert.Equal((0.1f, 1f), (DataGlove.GetAt(0).minDistinctValue, DataGlove.GetAt(0).maxDistinctValue));
            Assert.Equal((1f, 1f), (DataMask.GetAt(0).maxDistinctValue, DataCape.GetAt(0).maxDistinctValue));
            Assert.Equal(0.5f, RuneManager.dataObtainRuneList[0].Value, 3);
            // Commas here separate rune fields; the value keeps its decimal point.
            Assert.StartsWith("0,1,0.5,", RuneManager.SaveData);
            Assert.Equal(1.5f, new DataEventExpHotTime("2020-01-01 00:00:00", "2020-01-02 00:00:00", "1.5").expHotRate);
            Assert.Equal(2.5f, UnityEngine.JsonUtility.FromJson<JsonClanMember>("{\"clan_id\":1,\"clan_damage\":\"2.5\"}")._clan_damage);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void LargerOldFloatExpIsMovedIntoTheExpString()
    {
        // The old float exp of 5000 is larger than the string's 100, so it replaces it in memory
        // and is written back to the account.
        Setup.Menu(new Dictionary<string, string> { { "exp", "5000" }, { "exp_string", "100" } });
        Assert.Equal("5000", GameManager.Instance.Exp.ToString());
        Assert.Equal("5000", Setup.Account()["exp_string"]);
    }

    [Fact]
    public void ServerMessageShowsThenBanCodeBelowFourWarnsWith441()
    {
        // The server message shows first; ban code 2 queues message 441, which appears once the
        // first alert is closed.
        Setup.Menu(new Dictionary<string, string> { { "message", "Welcome back!" }, { "ban_code", "2" } });
        var gm = GameManager.Instance;
        Assert.Equal("Welcome back!", gm.alertText.text);
        gm.CloseAlert();
        Assert.True(gm.isAlertOn);
        Assert.Equal(LocalizeManager.instance.GetString(441), gm.alertText.text);
    }

    [Fact]
    public void BanCodeFourOpensTheBanScene()
    {
        var host = Boot(new Dictionary<string, string> { { "ban_code", "4" } });
        StartLoading(host);
        Assert.Equal("Ban", host.Scene);
        Assert.NotNull(GameHost.Find<ExitBtn>());
    }

    [Fact]
    public void LoginInHotTimePaysAndAlerts413()
    {
        // At 14:00 the login falls in a hot time, which pays 100 diamonds and names the amount in
        // message 413.
        var host = Boot(new Dictionary<string, string>(), 14);
        StartLoading(host);
        Assert.Equal(100, GameManager.Instance.Cash);
        Assert.Equal(string.Format(LocalizeManager.instance.GetString(413), 100), GameManager.Instance.alertText.text);
    }

    [Fact]
    public void EmptyTableGoesToNetworkingErrorWhoseRetryGoesBack()
    {
        var host = Boot();
        try
        {
            // No table is served under this language's name.
            LocalizeManager.instance.currentLanguage = UnityEngine.SystemLanguage.Chinese;
            StartLoading(host);
            Assert.Equal("NetworkingError", host.Scene);
        }
        finally
        {
            LocalizeManager.instance.currentLanguage = UnityEngine.SystemLanguage.English;
        }
        // The retry button goes back to the loading scene.
        GameHost.Call("GoLoadingSceneBtn.GoLoadingScene");
        host.Run(1);
        Assert.Equal("Loading", host.Scene);
    }

    [Fact]
    public void LoadReplyOtherThan200Or204GoesToNetworkingError()
    {
        var host = Boot(new Dictionary<string, string>());
        // The load goes to user/get.php, which answers 404 (no such player).
        ServerManager.Instance._URL_BASE += "user/get.php?";
        StartLoading(host);
        Assert.Equal("NetworkingError", host.Scene);
        // The failed load leaves the member number at -1.
        Assert.Equal(-1, GameManager.Instance.MemberNo);

        // A reply that is not JSON at all (a missing page) goes there too, without passing through the menu.
        host = Boot(new Dictionary<string, string>());
        ServerManager.Instance._URL_BASE += "nowhere?";
        GameHost.Call("LoadingManager2.StartLoading");
        for (int i = 0; i < 30 && host.Scene == "Loading"; i++) host.Run(1);
        Assert.Equal("NetworkingError", host.Scene);
    }
}
