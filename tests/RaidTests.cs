using Example;
using UnityEngine;
using Xunit;

/// <summary>The clan raid, training, the defense stage and auto play.</summary>
public class RaidTests
{
    static string Local(int id) => LocalizeManager.instance.GetString(id);

    /// <summary>Founds a clan (800 diamonds) on the Clan page; a raid an hour ago leaves the cooldown running.</summary>
    static GameHost Clan(int cash, bool cooling = false)
    {
        var host = Setup.Menu(new Dictionary<string, string> { { "cash", (cash + 800).ToString() }, { "exp_string", "40000000" } });
        GameHost.Server.Clans.All.Clear();
        if (cooling) Setup.Account()["raid_at"] = GameHost.Server.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss");
        GameHost.Call("PageManager.Select", "Clan");
        GameHost.Call("ClanManager.FoundOpen");
        ClanManager.Instance.clanFoundInputFields[0].text = "Raiders";
        GameHost.Call("ClanManager.FoundByDia");
        host.Run(1);
        return host;
    }

    static ClanattackManager Raid(GameHost host)
    {
        GameHost.Call("ClanManager.StartRaid");
        host.Run(4);
        return ClanattackManager.Instance;
    }

    static bool Shown(string canvas) => GameHost.Find(canvas).GetComponent<Canvas>().enabled;

    [Fact]
    public void FreeRaidHitsTheClanBlockForFifteenSecondsAndAddsTheDamageToTheClan()
    {
        var host = Clan(100);
        Assert.True(ClanManager.Instance.buttonGoRaid.activeSelf);
        var m = Raid(host);
        Assert.Equal("ClanAttack", host.Scene);
        Assert.Equal("100", Setup.Account()["cash"]);
        Assert.Equal(IngameState.Play, m.ingameState);
        ChallengeTests.Fight(host, () => GameHost.Find<ClanBlock>().transform, 8);
        GameHost.Call("TouchPad.Up", "0");
        MainManager.Instance.OnMiddle();
        host.Run(16);
        Assert.Equal(IngameState.End, m.ingameState);
        Assert.True(Shown("FailCanvas"));
        Assert.Equal("50", GameHost.Find<ClanBlock>().hp.ToString());
        host.Run(0.5f);

        var clan = GameHost.Server.Clans.Of(Setup.Account());
        Assert.True(clan.current_raid_damage > 0);
        Assert.Equal(clan.current_raid_damage.ToString(), Setup.Account()["clan_damage"]);
        string total = LocalizeManager.GetNumText(new ScottGarland.BigInteger(clan.current_raid_damage.ToString()));
        Assert.Contains("textTotalDamageAtEnd: " + string.Format(Local(398), total), host.Texts());

        GameHost.Find("FailCanvas").transform.Cast<Transform>().SelectMany(t => t.Cast<Transform>())
            .First(t => t.name == "BtnClan").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        host.Run(2);
        Assert.Equal("NewMenu", host.Scene);
        Assert.True(ClanManager.Instance.canvas.enabled);
        Assert.True(ClanManager.Instance.buttonGoRaidByDia.activeSelf);
        Assert.Contains("textRaidHp: " + LocalizeManager.GetNumText((float)clan.current_raid_damage) + " / " + LocalizeManager.GetNumText(100000f), host.Texts());
    }

    [Fact]
    public void RaidInTheCooldownCostsDiamondsAndIsRefusedWhenTooPoor()
    {
        var host = Clan(60, true);
        Assert.True(ClanManager.Instance.buttonGoRaidByDia.activeSelf);
        Raid(host);
        Assert.Equal("ClanAttack", host.Scene);
        Assert.Equal("10", Setup.Account()["cash"]);
        Assert.Equal(10, GameManager.Instance.Cash);

        GameHost.Call("ClanattackManager.GoClan");
        host.Run(2);
        Raid(host);
        Assert.Equal("NewMenu", host.Scene);
        Assert.Equal("not enough cash", GameManager.Instance.alertText.text);
        Assert.Equal("10", Setup.Account()["cash"]);
    }

    [Fact]
    public void ItemsTouchedByTheHeroAddTimeUpToFifteenAndAttack()
    {
        var host = Clan(0);
        var m = Raid(host);
        var hero = MainManager.Instance.charactor.transform;
        var block = GameHost.Find<ClanBlock>().transform;
        int peak = 0;
        // The items burst from the block at 4 s (time) and 9 s (attack); the hero stands at the block.
        for (int i = 0; i < 600 && m.AttackEff < 11; i++)
        {
            hero.position = new Vector3(block.position.x, hero.position.y, 0);
            host.Run(0.02f);
            peak = Math.Max(peak, (int)ChallengeTests.Field(m, "timeCount"));
            if (i == 150) Assert.Equal(ClanattackManager.InitTimeCount, peak);
        }
        Assert.Equal(11f, m.AttackEff);
        Assert.Contains("baseAttackDamageText: " + string.Format(Local(397), LocalizeManager.GetNumText(11f)), host.Texts());
    }

    [Fact]
    public void TrainingLaunchesBoxesUpToItsCapPaysNothingAndEscapeLeaves()
    {
        var host = Setup.Menu(new Dictionary<string, string> { { "point_damage_level", "10" } });
        string coin = Setup.Account()["coin"];
        GameHost.Call("MenuManager.GoTraning");
        host.Run(4);
        Assert.Equal(IngameState.Play, TrainingManager.Instance.ingameState);
        host.Run(4);
        var boxes = GameObject.FindGameObjectsWithTag("box");
        Assert.Equal(6, boxes.Length);
        Assert.Equal("100000", boxes[0].GetComponent<Block>().maxhp.ToString());
        GameHost.Call("TouchPad.Down", "0");
        host.Run(20);
        Assert.Equal(20, GameObject.FindGameObjectsWithTag("box").Length);
        Assert.Contains(GameObject.FindGameObjectsWithTag("box"), b => b.GetComponent<Block>().hp.ToString() != "100000");
        Assert.Equal(IngameState.Play, TrainingManager.Instance.ingameState);
        host.Command("key Escape").ToList();
        host.Run(1);
        Assert.Equal("NewMenu", host.Scene);
        Assert.Equal(coin, Setup.Account()["coin"]);
    }

    [Fact]
    public void DefenseStageIsTheStageTypedDefenseAndItsCameraFollowsTheHero()
    {
        var host = StoryTests.Stage(new Dictionary<string, string> { { "challenge_map_index", "2" }, { "challenge_stages", "4,4,5," } }, 2, 5);
        Assert.Equal("Defense", host.Scene);
        Assert.Contains("uiTitle: <\u3000집지키기 : WAVE 1", host.Texts());
        Assert.Equal(IngameState.Play, DefenseManage.Instance.ingameState);
        MainManager.Instance.OnLeft();
        host.Run(1);
        Assert.True(MainManager.Instance.mainCamera.transform.position.x < -3);
        host.Command("key Escape").ToList();
        Assert.Equal(IngameState.Stop, DefenseManage.Instance.ingameState);
        Assert.True(Shown("PauseCanvas"));
    }

    [Fact]
    public void AutoPlayWalksToBoxesAttacksRestsAndCastsThePickedSkill()
    {
        var host = Setup.Menu(new Dictionary<string, string> { { "skill_unlock_level", "2" }, { "skill_level_array", "0,0,0" }, { "skill_used_array", "2,-1" } });
        GameHost.Call("NewMenuManager.OpenAutoView");
        GameHost.Call("SkillIcon#0.Select");
        Assert.Equal(2, PlayerPrefs.GetInt(Const.AutoUsedSkillIndexKey, 0));
        GameHost.Call("AutoManager.SettingSkills");
        Assert.Equal(GameHost.Find<SkillIcon>(), SkillIcon.selectedSkillIcon);
        Assert.False(GameHost.Find<SkillIcon>(1).gameObject.activeSelf);

        var ai = GameHost.Find<Player_AI>();
        var anim = MainManager.Instance.GetComponent<Animator>();
        var body = MainManager.Instance.charactor.GetComponent<Rigidbody2D>();
        var seen = new HashSet<string>();
        for (int i = 0; i < 100; i++)
        {
            host.Run(0.1f);
            seen.Add("keydown " + anim.GetBool("keydown"));
            seen.Add(anim.currentState);
            if (ai.range.blockList.Count > 0 && body.velocity.x != 0) seen.Add("walks");
        }
        Assert.Subset(seen, new HashSet<string> { "keydown True", "keydown False", "adogen", "walks" });
        Assert.InRange(GameObject.FindGameObjectsWithTag("box").Length, 1, 10);

        GameHost.Call("Player_AI.ChangeOnOff");
        Assert.Equal(0, PlayerPrefs.GetInt("AutoPlayOn", 1));
        host.Run(4.5f);
        for (int i = 0; i < 40; i++)
        {
            host.Run(0.1f);
            Assert.False(anim.GetBool("keydown"));
            Assert.Equal(0f, body.velocity.x);
        }
    }

    [Fact]
    public void AutoPlayKeepsCastingAfterThePickIsTappedAgainAndTheDeckChangesAndBack()
    {
        var host = Setup.Menu(Setup.Fields("skill_unlock_level", "2", "skill_level_array", "0,0,0", "skill_used_array", "2,-1",
            "skill_used_array2", "-1,-1", "max_deck_index", "1"));
        GameHost.Call("NewMenuManager.OpenAutoView");
        GameHost.Call("SkillIcon#0.Select");
        host.Run(0.5f);
        GameHost.Call("SkillIcon#0.Select");
        GameHost.Call("DeckManager.SelectDeck", "1");
        host.Run(3);
        GameHost.Call("DeckManager.SelectDeck", "0");
        var icon = GameHost.Find<SkillIcon>();
        Assert.Equal(icon, SkillIcon.selectedSkillIcon);
        // Each cast refills the cooldown image.
        int casts = 0;
        for (int i = 0; i < 200; i++)
        {
            float fill = icon.cooldown_in.fillAmount;
            host.Run(0.1f);
            if (icon.cooldown_in.fillAmount > fill) casts++;
        }
        Assert.True(casts >= 2, casts + " casts");
    }
}
