/*
 * Sets the server's clock and brings the app back to the front, then checks that timers, hot-time
 * diamonds and the exp hot-time event follow the new time. Resume swaps GameHost.Server.Clock and
 * sends the unpause call, so the game reads the new time. The clock offset, the event index and
 * the exp rate are static. Tests reset them in finally blocks so later tests start from zero, with
 * every event passed and the rate at 1.
 */
using Example;
using Xunit;

/// <summary>The server clock, the hot-time diamonds and the exp hot-time event.</summary>
public class TimeTests
{
    /// <summary>The server's clock is set to the time and the app comes back to the front, so the game reads it.</summary>
    static void Resume(GameHost host, DateTime serverNow)
    {
        GameHost.Server.Clock = () => serverNow;
        // The unpause makes the game request the server time again.
        GameHost.Call("TimeCheckManager.OnApplicationPause", "False");
        host.Run(0.1f);
    }

    static DateTime Now => TimeCheckManager.Instance.CurrentServerTime;

    /// <summary>Leaves the clock, the event index and the rate as a test found them.</summary>
    static void EndEvents()
    {
        TimeCheckManager.realtimeSinceStartup = 0;
        while (DataEventExpHotTime.ValidEventIndex != -1) DataEventExpHotTime.ToNextEventIndex();
        DataEventExpHotTime.CurrentExpHotRate = 1;
    }

    [Fact]
    public void ResumeReadsTheServerClockAndTheTimersCountFromIt()
    {
        // End times are stored as Unix seconds: the package ends 7200 s and the ad reward 1200 s
        // after this moment.
        long now = UserEndpoints.Unix(new DateTime(2026, 12, 1, 10, 0, 0));
        var host = Setup.Menu(new Dictionary<string, string> { { "package_end_4", (now + 7200).ToString() }, { "ad_dia_end", (now + 1200).ToString() } });
        try
        {
            int package = DataPackage.remainSecondsByStartId(4), ad = UnityAdsController.remainSecondsRewardDia;
            // Ten minutes past the server time the game currently holds.
            var later = Now.AddMinutes(10);
            Resume(host, later);
            Assert.InRange((Now - later).TotalSeconds, -1, 1);
            // Both remaining times must drop by about 600 s. The range 599–602 allows for the
            // short runs.
            Assert.InRange(package - DataPackage.remainSecondsByStartId(4), 599, 602);
            Assert.InRange(ad - UnityAdsController.remainSecondsRewardDia, 599, 602);
        }
        finally { TimeCheckManager.realtimeSinceStartup = 0; }
    }

    [Fact]
    public void HotTimeCheckPaysOncePerHotHourOnlyWhileTheMenuRunsAuto()
    {
        var host = LoadingTests.Boot(new Dictionary<string, string>());
        try
        {
            // Starting at the 10:00 hour pays nothing.
            Resume(host, new DateTime(2026, 12, 1, 10, 0, 0));
            LoadingTests.StartLoading(host);
            var gm = GameManager.Instance;
            Assert.Equal(0, gm.Cash);
            Resume(host, new DateTime(2026, 12, 1, 14, 0, 0));
            host.Run(2);
            // At 14:00 the alert shows text 413 filled with 100 diamonds.
            Assert.Equal(string.Format(LocalizeManager.instance.GetString(413), 100), gm.alertText.text);
            gm.CloseAlert();
            host.Run(5);
            // Closing the alert and running 5 s lets the 100 diamonds be saved.
            Assert.Equal((100, "100"), (gm.Cash, Setup.Account()["cash"]));
            Resume(host, new DateTime(2026, 12, 1, 15, 0, 0));
            host.Run(2);
            // Another hot hour at 15:00 adds 100, bringing the total to 200.
            Assert.Equal(200, gm.Cash);
            Resume(host, new DateTime(2026, 12, 1, 17, 30, 0));
            host.Run(2);
            // StartStory leaves the menu for a battle, so the 19:00 resume pays nothing. The last
            // paid hour stays 15.
            gm.StartStory();
            host.Run(1);
            Resume(host, new DateTime(2026, 12, 1, 19, 0, 0));
            host.Run(2);
            Assert.Equal(15, TimeCheckManager.Instance.checkHotTimeHour);
            Assert.Equal("200", Setup.Account()["cash"]);
        }
        finally { TimeCheckManager.realtimeSinceStartup = 0; }
    }

    [Fact]
    public void ALoadAfterEveryEventEndedStartsNoneAgain()
    {
        var host = LoadingTests.Boot(new Dictionary<string, string>());
        try
        {
            // A time inside the table's event makes it event 0. The rate is set back to 1 by hand
            // for the second load.
            Resume(host, new DateTime(2020, 1, 1, 12, 0, 0));
            LoadingTests.StartLoading(host);
            Assert.Equal(0, DataEventExpHotTime.ValidEventIndex);
            DataEventExpHotTime.CurrentExpHotRate = 1;

            // The second boot comes after the event has ended, so no event index is valid and no
            // event alert appears.
            host = LoadingTests.Boot();
            Resume(host, new DateTime(2026, 12, 1, 10, 0, 0));
            LoadingTests.StartLoading(host);
            Assert.Equal(-1, DataEventExpHotTime.ValidEventIndex);
            Assert.DoesNotContain("경험치", GameManager.Instance.alertText.text);
        }
        finally { EndEvents(); }
    }

    [Fact]
    public void ExpEventWindowMultipliesStageExpUntilItEnds()
    {
        var host = LoadingTests.Boot(new Dictionary<string, string>());
        try
        {
            // Inside the table's event: 2020-01-01 00:00 to 2020-01-02 00:00, exp x2.
            Resume(host, new DateTime(2020, 1, 1, 12, 0, 0));
            LoadingTests.StartLoading(host);
            var gm = GameManager.Instance;
            Assert.Equal(2f, DataEventExpHotTime.CurrentExpHotRate);
            Assert.Equal("경험치 2배 이벤트 시작!", gm.alertText.text);
            gm.CloseAlert();
            gm.StartStory();
            host.Run(1);
            // Clearing stage 0 normally gives 10 exp. The x2 rate makes it 20.
            GameHost.Call("TimeattackManager.Clear");
            Assert.Equal("20", gm.Exp.ToString());

            // One second past the window's end, the rate falls back to 1 and the end alert shows.
            Resume(host, new DateTime(2020, 1, 2, 0, 0, 1));
            Assert.Equal(1f, DataEventExpHotTime.CurrentExpHotRate);
            Assert.Equal("경험치이벤트 종료!", gm.alertText.text);
            GameHost.Call("TimeattackManager.Retry");
            host.Run(1);
            GameHost.Call("TimeattackManager.Clear");
            // The unboosted replay adds 10, so the total goes from 20 to 30.
            Assert.Equal("30", gm.Exp.ToString());
        }
        finally { EndEvents(); }
    }
}
