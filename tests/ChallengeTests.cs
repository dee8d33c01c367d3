using Example;
using UnityEngine;
using Xunit;

public class ChallengeTests
{
    [Fact]
    public void Debug()
    {
        var host = Setup.Menu(new Dictionary<string, string> { { "challenge_map_index", "1" }, { "challenge_stages", "4,0," }, { "point_damage_level", "10" } });
        GameHost.Call("PageManager.Select", "Challenge");
        GameHost.Call("ChallengeManager.btnGo.onClick.Invoke");
        host.Run(4);
        var boss = GameHost.Find<Boss>();
        var fist = MainManager.Instance.charactor.transform.Cast<Transform>().First(t => t.name == "attack").GetComponent<Collider2D>();
        for (int i = 0; i < 5 && MainChallengeManager.Instance.ingameState == IngameState.Play; i++)
            boss.GetComponent<Damaged>().OnTriggerEnter2D(fist);
        var info = "STATE " + MainChallengeManager.Instance.ingameState + " " + host.Scene + " " + MainChallengeManager.Instance.score;
        host.Run(0.1f);
        info += "\nSTATE " + host.Scene + " [" + Setup.Account()["obtain_box_data"] + "]";
        foreach (var e in Engine.exceptions) info += "\nEXC " + e.Message + e.StackTrace.Split('\n')[0];
        Assert.Fail(info);
    }
}
