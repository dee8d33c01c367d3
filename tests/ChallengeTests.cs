/*
 * Tests challenge mode from the level list through the MainChallenge scene to the clear and fail
 * screens. Account builds the start fields: map index, stage string, best level and damage level.
 * Challenge picks a level, presses Go and waits four seconds for play to begin. Fight then plays
 * by holding attack and steering toward a target, while other tests call boss damage directly to
 * reach an exact state. Field reads non-public members by reflection for checks the public API
 * doesn't offer.
 */
using Example;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Challenge mode: the level list, the boss and its box waves, the reward box and best level.</summary>
public class ChallengeTests
{
    public static object Field(object target, string name)
    {
        // GetField with NonPublic does not return private fields declared on a base type, so the
        // loop asks each type up the chain in turn. A null result means no type declares the name.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (f != null) return f.GetValue(target);
        }
        return null;
    }

    static Dictionary<string, string> Account(int best = 0, int damage = 0) => new Dictionary<string, string>
    {
        { "challenge_map_index", "1" }, { "challenge_stages", "4,0," },
        { "challenge_best_level", best.ToString() }, { "point_damage_level", damage.ToString() },
    };

    /// <summary>The Challenge page, the level's entry and Go, until play starts.</summary>
    static GameHost Challenge(Dictionary<string, string> account, int level)
    {
        var host = Setup.Menu(account);
        GameHost.Call("PageManager.Select", "Challenge");
        GameHost.Call("ChallengeManager.Go", level.ToString());
        GameHost.Call("ChallengeManager.btnGo.onClick.Invoke");
        // The boss test expects state Play right after this, so four seconds must cover the scene
        // load.
        host.Run(4);
        return host;
    }

    /// <summary>Holds the attack button and walks to the target until the match ends.</summary>
    public static void Fight(GameHost host, Func<Transform> target, float seconds = 30)
    {
        // Presses the attack button once and keeps it held for the whole loop.
        GameHost.Call("TouchPad.Down", "0");
        var hero = MainManager.Instance.charactor.transform;
        // Each step is 0.2 seconds, so seconds * 5 steps cover the given time. For example, 30
        // seconds allows at most 150 steps. The loop ends early once the match leaves Play.
        for (int i = 0; i < seconds * 5 && IngameManagerBase.NowInstance.ingameState == IngameState.Play; i++)
        {
            float x = target().position.x - hero.position.x;
            // Steering has a dead zone of one unit. A target farther than 1 to either side moves
            // the hero that way; inside the zone OnMiddle stops him.
            if (x < -1) MainManager.Instance.OnLeft();
            else if (x > 1) MainManager.Instance.OnRight();
            else MainManager.Instance.OnMiddle();
            host.Run(0.2f);
        }
    }

    /// <summary>
    /// Takes the first boss still active in the hierarchy, so after a split the next live part is
    /// chased.
    /// </summary>
    static Transform Boss() => MainChallengeManager.Instance.bossList.First(b => b.gameObject.activeInHierarchy).transform;

    static bool Shown(string canvas) => GameHost.Find(canvas).GetComponent<Canvas>().enabled;

    [Fact]
    public void ListOpensOnTheBestLevelAndOnlyLevelsUpToItStart()
    {
        var host = Setup.Menu(Account(3));
        Engine.Objects.First(o => o.name == "MenuBtn5").GetComponent<Button>().onClick.Invoke();
        Assert.True(GameHost.Find("ChallengeManager").GetComponent<Canvas>().enabled);
        var go = (Button)Field(ChallengeManager.Instance, "btnGo");
        var cells = ChallengeManager.Instance.GetComponentsInChildren<ChallengeList>();
        Assert.Equal(DataChallenge.Count, cells.Length);
        // Best level 3 opens the list on index 3. That cell is white, while cell 4, above the
        // best, is black.
        Assert.Equal(3, Field(ChallengeManager.Instance, "currentIndex"));
        Assert.Equal(Color.white, cells[3].GetComponent<Text>().color);
        Assert.Equal(Color.black, cells[4].GetComponent<Text>().color);
        // Level 4 is above the best, so selecting it disables and hides Go.
        GameHost.Call("ChallengeManager.Go", "4");
        host.Run(1);
        Assert.False(go.interactable);
        Assert.False(go.gameObject.activeSelf);
        // Tapping the cell for level 2 shows Go again, and Go starts that level in MainChallenge.
        GameHost.Call("ChallengeList#2.Go");
        host.Run(1);
        Assert.True(go.gameObject.activeSelf);
        go.onClick.Invoke();
        host.Run(1);
        Assert.Equal("MainChallenge", host.Scene);
        Assert.Equal(2, DataChallenge.CurrentLevel);
        Assert.Contains("uiTitle: Challenge 2 Stage", host.Texts());
    }

    [Fact]
    public void ChallengeTabIsLockedBeforeTheSecondMap()
    {
        // An empty account has no challenge_map_index, so the tab only shows an alert and the
        // canvas stays hidden.
        var host = Setup.Menu(new Dictionary<string, string>());
        var tab = Engine.Objects.First(o => o.name == "MenuBtn5").GetComponent<Button>();
        tab.onClick.Invoke();
        Assert.Equal(LocalizeManager.instance.GetString(203), GameManager.Instance.alertText.text);
        Assert.False(GameHost.Find("ChallengeManager").GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void TheLevelsBossComesWithItsBoxWavesAndTheScoreBar()
    {
        var host = Challenge(Account(1), 1);
        var m = MainChallengeManager.Instance;
        var boss = GameHost.Find<Boss>();
        Assert.NotNull(boss.GetComponent<BossDash>());
        Assert.Equal(IngameState.Play, m.ingameState);
        // The score starts equal to the boss's full hp, 1150 on level 1, and the hp bar is full.
        Assert.Equal("1150", m.score.ToString());
        Assert.Equal(1f, m.hpFillImage.fillAmount);
        host.Run(2);
        // After two seconds the counter reads 20 of 30. By 9.2 seconds the count is 21.
        Assert.Contains("counttext:  20 / 30", host.Texts());
        host.Run(7.2f);
        Assert.Equal(21, m.boxCount);

        var fist = MainManager.Instance.charactor.GetComponentsInChildren<Attack>(true).First(a => a.name == "attack").GetComponent<Collider2D>();
        // Passing the hero's attack collider to the boss's trigger handler lands one hit without
        // moving. The score must follow the boss hp down, and the bar must fall below full but
        // stay above 0.9.
        boss.GetComponent<Damaged>().OnTriggerEnter2D(fist);
        Assert.True(m.score.CompareTo(new BigInteger(1150)) < 0);
        Assert.Equal(m.score.ToString(), boss.hp.ToString());
        Assert.InRange(m.hpFillImage.fillAmount, 0.9f, 0.999f);
    }

    [Fact]
    public void BeatingTheBossStoresAChallengeBoxAndRaisesTheBestLevel()
    {
        // Damage level 10 is given so that Fight can bring down the level-0 boss within its 30
        // seconds.
        var host = Challenge(Account(0, 10), 0);
        Fight(host, Boss);
        Assert.True(Shown("ClearCanvas"));
        Assert.Contains("boxName: Challenge Box", host.Texts());
        Assert.Equal(1, DataChallenge.BestLevel);
        Assert.Contains(new KeyValuePair<string, double>("leaderboard_1", 0), Social.reports);
        // The stored fields are read only after another half second of Run.
        host.Run(0.5f);
        Assert.Equal("1", Setup.Account()["challenge_best_level"]);
        Assert.Equal("0\t0", Setup.Account()["obtain_box_data"].Trim());

        // NextStage moves on to level 1 and its dashing boss; Run(4) waits for play as in
        // Challenge.
        GameHost.Call("MainChallengeManager.NextStage");
        host.Run(4);
        Assert.Equal(1, DataChallenge.CurrentLevel);
        Assert.NotNull(GameHost.Find<BossDash>());
        Assert.Equal(IngameState.Play, MainChallengeManager.Instance.ingameState);
    }

    [Fact]
    public void WithEveryBoxSlotFullTheClearIsSavedWithoutABox()
    {
        var account = Account(3);
        // Five stored box records fill every slot. The clear therefore stores no box, and the
        // record must come back unchanged.
        account["obtain_box_data"] = string.Concat(Enumerable.Repeat("0\t1\n", 5));
        var host = Challenge(account, 0);
        // Dealing 1000 damage clears level 0 at once, as the clear canvas check shows, without
        // calling Fight.
        MainChallengeManager.Instance.bossList[0].OnDamaged(new BigInteger(1000));
        Assert.True(Shown("ClearCanvas"));
        Assert.DoesNotContain(host.Texts(), t => t.StartsWith("boxName"));
        // Clearing level 0 while the best is 3 leaves the best at 3.
        Assert.Equal(3, DataChallenge.BestLevel);
        host.Run(0.5f);
        Assert.Equal(account["obtain_box_data"], Setup.Account()["obtain_box_data"]);
        // Retry reloads the same level, which waits in Ready rather than Play.
        GameHost.Call("MainChallengeManager.Retry");
        host.Run(1);
        Assert.Equal(0, DataChallenge.CurrentLevel);
        Assert.Equal(IngameState.Ready, MainChallengeManager.Instance.ingameState);
    }

    [Fact]
    public void ASplitBossClearsOnlyOnceItsPartsAreBeatenToExactlyZero()
    {
        Challenge(Account(2), 2);
        var m = MainChallengeManager.Instance;
        // Dealing the first boss its full hp splits it: the list grows to three entries and the
        // match keeps playing.
        m.bossList[0].OnDamaged(m.bossList[0].hp);
        Assert.Equal(3, m.bossList.Count);
        Assert.Equal(IngameState.Play, m.ingameState);
        m.bossList[1].OnDamaged(m.bossList[1].hp);
        m.bossList[2].OnDamaged(m.bossList[2].hp);
        // Only when the other two parts are also dealt exactly their hp does the score reach 0 and
        // the match end.
        Assert.Equal("0", m.score.ToString());
        Assert.Equal(IngameState.End, m.ingameState);
    }

    [Fact]
    public void BoxesLeftAtTheLimitFailTheChallengeAndSaveNothing()
    {
        var host = Challenge(Account(0), 0);
        // At 12 seconds the match is still running. By 17 seconds it has ended as a failure,
        // showing the fail canvas and keeping best level 0 both in memory and in the account.
        host.Run(12);
        Assert.Equal(IngameState.Play, MainChallengeManager.Instance.ingameState);
        host.Run(5);
        Assert.Equal(IngameState.End, MainChallengeManager.Instance.ingameState);
        Assert.True(Shown("FailCanvas"));
        Assert.Equal(0, DataChallenge.BestLevel);
        Assert.Equal("0", Setup.Account()["challenge_best_level"]);
    }
}
