/*
 * Drives story battles from the menu: the map and stage pages, the fight, clear and its saved
 * rewards, and failing on time. Stage is also used by SkillTests. It builds the menu from an
 * account dictionary with Setup.Menu, picks the map and stage and presses Go, then runs 4 s so
 * play starts. Win holds attack and paces between the walls. Saved results are read back through
 * Setup.Account once a short run has let the save finish.
 */
using static Setup;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Story battle: the map and stage lists, the fight, clear with its rewards saved, and fail.</summary>
public class StoryTests
{
    /// <summary>
    /// Finds the first object with exactly this name and invokes its button's onClick. It throws if
    /// no such object exists.
    /// </summary>
    static void Click(string name) => Engine.Objects.First(o => o.name == name).GetComponent<Button>().onClick.Invoke();

    /// <summary>The Story page's map button, then the stage on the Stage page and Go, until play starts.</summary>
    public static GameHost Stage(Dictionary<string, string> account, int map = 0, int stage = 0)
    {
        // A null account becomes an empty one, so Stage(null) plays map 0 stage 0 with default
        // data.
        var host = Setup.Menu(account ?? new Dictionary<string, string>());
        GameHost.Call("PageManager.Select", "Story");
        Click("StoryMap" + map);
        // Selects the stage first, then presses Go.
        GameHost.Call("StageManager.Go", stage.ToString());
        GameHost.Call("StageManager.btnGo.onClick.Invoke");
        host.Run(4);
        return host;
    }

    /// <summary>Holds the attack button and walks from wall to wall until the match ends.</summary>
    public static void Win(GameHost host)
    {
        GameHost.Call("TouchPad.Down", "0");
        var hero = MainManager.Instance.charactor.transform;
        // The loop stops at 60 steps of 0.5 s (30 s of game time) or as soon as the match leaves
        // Play.
        for (int i = 0; i < 60 && TimeattackManager.Instance.ingameState == IngameState.Play; i++)
        {
            // The hero turns at |x| > 8. The first step starts walking right.
            if (hero.position.x > 8) MainManager.Instance.OnLeft();
            else if (hero.position.x < -8 || i == 0) MainManager.Instance.OnRight();
            host.Run(0.5f);
        }
    }

    /// <summary>
    /// A result canvas counts as shown when its Canvas component is enabled.
    /// </summary>
    static bool Shown(string canvas) => GameHost.Find(canvas).GetComponent<Canvas>().enabled;

    [Fact]
    public void StoryPageListsMapsAndStagesLockedPastTheReachableOneAndKeepsTheDifficulty()
    {
        // Map 1 is the furthest map reached, and "4,2,0," gives it stage 2 as the reachable stage.
        var host = Setup.Menu(new Dictionary<string, string> { { "challenge_map_index", "1" }, { "challenge_stages", "4,2,0," } });
        GameHost.Call("PageManager.Select", "Story");
        Assert.Contains("mapName1: Desert", host.Texts());
        var locks = (GameObject[])PetTests.Field(StoryManager.Instance, "mapLocks");
        // Map 1 is open and map 2 is locked.
        Assert.False(locks[1].activeSelf);
        Assert.True(locks[2].activeSelf);

        Click("StoryMap1");
        var cells = StageManager.Instance.GetComponentsInChildren<StageList>();
        Assert.Equal(new[] { "0", "1", "2", "3", "4" }, cells.Select(c => c.GetComponent<Text>().text));
        // The reachable stage 2 is drawn black and the locked stage 3 is not.
        Assert.Equal(Color.black, cells[2].GetComponent<Text>().color);
        Assert.NotEqual(Color.black, cells[3].GetComponent<Text>().color);
        GameHost.Call("StageManager.Go", "3");
        var go = (Button)PetTests.Field(StageManager.Instance, "btnGo");
        Assert.False(go.interactable);
        // The last-level button jumps back to stage 2, the reachable one, which enables Go.
        GameHost.Call("StageManager.btnGoLastLevel.onClick.Invoke");
        Assert.Equal(2, PetTests.Field(StageManager.Instance, "currentIndex"));
        Assert.True(go.interactable);

        GameHost.Call("PageManager.Select", "Story");
        // Difficulty 1 is stored in PlayerPrefs. Under it, map 1's name is hidden and map 0 is
        // locked, until difficulty 0 restores them.
        GameHost.Call("DifficultyList#1.OnClickDifficultyBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("Difficulty", 0));
        Assert.DoesNotContain("mapName1: Desert", host.Texts());
        Assert.True(locks[0].activeSelf);
        GameHost.Call("DifficultyList#0.OnClickDifficultyBtn");
        Assert.Contains("mapName1: Desert", host.Texts());
    }

    [Fact]
    public void FightHitsBoxesWithNumbersAndKnockBackAndPausesOnTheBackKey()
    {
        // Map 0 stage 2 has 8 boxes.
        var host = Stage(new Dictionary<string, string> { { "challenge_stages", "4,0,0," } }, 0, 2);
        var m = TimeattackManager.Instance;
        Assert.Equal(IngameState.Play, m.ingameState);
        Assert.Equal(8, m.boxCount);
        Assert.Contains("uiTitle: <\u3000Forest 2 Stage", host.Texts());

        GameHost.Call("TouchPad.Down", "0");
        host.Run(0.2f);
        // Finds the first active box that has lost hit points. Its upward velocity shows the
        // knockback.
        var hit = Engine.Objects.Select(o => o.GetComponent<Block>()).First(b => b != null && b.gameObject.activeSelf && b.hp.CompareTo(b.maxhp) < 0);
        Assert.True(hit.GetComponent<Rigidbody2D>().velocity.y > 0);
        var number = GameHost.Find<DamageNumber>();
        Assert.Contains(number.num, new[] { "10", "15" });
        Assert.True(number.childs[0].enabled);

        MainManager.Instance.OnRight();
        host.Run(0.5f);
        MainManager.Instance.OnMiddle();
        // Half a second of walking right moves the hero past x = 3.
        Assert.True(MainManager.Instance.charactor.transform.position.x > 3);

        host.Command("key Escape");
        Assert.Equal(IngameState.Stop, m.ingameState);
        Assert.True(Shown("PauseCanvas"));
        // While paused, the countdown text must stay the same through 3 s of running.
        var left = m.counttext.GetComponent<Text>().text;
        host.Run(3);
        Assert.Equal(left, m.counttext.GetComponent<Text>().text);
        host.Command("key Escape");
        Assert.Equal(IngameState.Play, m.ingameState);
        // Resuming puts the time scale back to 1.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ClearShowsAndSavesTheRewardsOpensTheNextStageAndNextRetryLobbyWork()
    {
        var host = Stage(null);
        Win(host);
        Assert.True(Shown("ClearCanvas"));
        Assert.Contains("uiCoin: 100", host.Texts());
        Assert.Contains("uiCash: 1", host.Texts());
        // The account starts with 200 coins, so the reward of 100 brings it to 300.
        Assert.Equal(300, GameManager.Instance.Coin);
        // The extra half second lets the clear save reach the server before the account is read.
        host.Run(0.5f);
        var account = Setup.Account();
        Assert.Equal("300", account["coin"]);
        Assert.Equal("1", account["cash"]);
        Assert.Equal("10", account["exp_string"]);
        // Clearing stage 0 records stage 1 as reached on map 0.
        Assert.Equal("1,0,0,", account["challenge_stages"]);

        // Next loads stage 1 and Retry replays it, so both show the same title.
        GameHost.Call("TimeattackManager.NextStage");
        host.Run(4);
        Assert.Contains("uiTitle: <\u3000Forest 1 Stage", host.Texts());
        GameHost.Call("TimeattackManager.Retry");
        host.Run(1);
        Assert.Contains("uiTitle: <\u3000Forest 1 Stage", host.Texts());
        GameHost.Call("TimeattackManager.GoLobby");
        host.Run(1);
        Assert.Equal("NewMenu", host.Scene);
        Assert.Equal("Home", PageManager.Instance.currentPage.name);

        // After a reload, the progress and coins come back from the saved account.
        Reload();
        Assert.Equal(1, DataMap.GetAt(0).ChallengeStageIndex);
        Assert.Equal("300", GameManager.Instance.coinText.text);
    }

    [Fact]
    public void FirstClearOfAMapsLastStagePaysTheMapBonusAndOpensTheNextMap()
    {
        // Stage 4 is map 0's last stage and has not been cleared yet.
        var host = Stage(new Dictionary<string, string> { { "challenge_stages", "4,0,0," }, { "point_damage_level", "10" } }, 0, 4);
        Win(host);
        Assert.Contains("uiToken: 50", host.Texts());
        Assert.Contains("uiCash: 10", host.Texts());
        Assert.Contains("uiCoin: 3000", host.Texts());
        // The next-other button is hidden on this clear.
        Assert.False(GameHost.Find("ClearCanvas").GetComponent<ClearCanvas>().nextOtherBtns[0].activeSelf);
        host.Run(0.5f);
        // The first clear opens map 1, and the mask tokens are saved as 55.
        Assert.Equal("1", Setup.Account()["challenge_map_index"]);
        Assert.Equal("55", Setup.Account()["maskToken"]);
    }

    [Fact]
    public void ReplayedStagePaysNoCash()
    {
        // Map 0 has already reached stage 2, so clearing stage 0 again is a replay.
        var host = Stage(new Dictionary<string, string> { { "challenge_stages", "2,0,0," } });
        Win(host);
        Assert.Contains("uiCash: 0", host.Texts());
        host.Run(0.5f);
        Assert.Equal("0", Setup.Account()["cash"]);
        // Progress stays at "2,0,0," because the replayed stage is below the reached one.
        Assert.Equal("2,0,0,", Setup.Account()["challenge_stages"]);
    }

    [Fact]
    public void TimeRunningOutFailsSavesNothingAndTheBackKeyLeaves()
    {
        var host = Stage(null);
        // Forty seconds outlast the stage timer without any attack, so the match ends in failure.
        host.Run(40);
        Assert.Equal(IngameState.End, TimeattackManager.Instance.ingameState);
        Assert.True(Shown("FailCanvas"));
        Assert.False(Shown("ClearCanvas"));
        // Progress and coins keep the starting values, which shows nothing was saved.
        Assert.Equal("", Setup.Account()["challenge_stages"]);
        Assert.Equal("200", Setup.Account()["coin"]);
        host.Command("key Escape");
        host.Run(0.5f);
        Assert.Equal("NewMenu", host.Scene);
    }
}
