using static Setup;
using Example;
using UnityEngine;
using Xunit;

/// <summary>Play-type quests: built at loading, the stored one started in the menu, their goals, the alert and the quest page.</summary>
public class QuestTests
{
    static PlayTypeQuestDataManager Quests => PlayTypeQuestDataManager.Instance;
    static PlayTypeQuest Current => Quests.playTypeQuestList[Quests.CurrentQuestIndex];

    /// <summary>The quest alert mark on the bottom bar's quest tab.</summary>
    static GameObject Mark => Engine.Objects.First(o => o.name == "alertMark" && o.transform.parent.name == "MenuBtn7");

    static T Start<T>(string need) where T : PlayTypeQuest
    {
        var quest = new GameObject().AddComponent<T>();
        quest.SetDetailNeedStr(need);
        quest.StartPlayTypeQuest();
        return quest;
    }

    [Fact]
    public void QuestsAreBuiltAtLoadingAndTheStoredOneStartsInTheMenu()
    {
        Setup.Menu(Fields("quest_level2", "2"));
        var list = Quests.playTypeQuestList;
        Assert.Equal(6, list.Count);
        Assert.IsType<GoToPageQuest>(list[1]);
        Assert.Equal(new[] { false, true, false, false, false, false }, list.Select(q => q.gameObject.activeSelf));
        Assert.Same(GameManager.Instance.transform, Quests.transform.parent);
    }

    [Fact]
    public void AVisitedPageClearsItsQuestAndTheAlertShows()
    {
        var host = Setup.Menu(Fields("quest_level2", "2"));
        host.Run(1.5f);
        Assert.False(Mark.activeSelf);
        GameHost.Call("PageManager.Select", "Mask");
        host.Run(1.5f);
        Assert.True(Current.IsClear);
        Assert.True(Mark.activeSelf);
    }

    [Theory]
    [InlineData("3", "exp_string", "150")]
    [InlineData("4", "obtain_mask_data", "0\t0\t0\t10\t1\t0.5\t1\t1\t1\t1\t1\t0\t-1\t\n")]
    [InlineData("5", "skill_level_array", "-1,-1,0")]
    public void LevelMaskAndSkillQuestsSeeTheirGoalOnTheAccount(string questLevel, string key, string value)
    {
        Setup.Menu(Fields("quest_level2", questLevel));
        Assert.False(Current.IsClear);
        var host = Setup.Menu(Fields("quest_level2", questLevel, key, value));
        host.Run(1);
        Assert.True(Current.IsClear);
        Assert.True(Mark.activeSelf);
    }

    [Fact]
    public void OpeningABoxClearsTheBoxQuest()
    {
        var host = Setup.Menu(Fields("quest_level2", "6", "cash", "5000"));
        Assert.IsType<BoxOpenQuest>(Current);
        Assert.False(Current.IsClear);
        GameHost.Call("PageManager.Select", "ShopBox");
        GameHost.Call("ShopBoxManager.OnClickBuy");
        host.Run(2);
        Assert.True(Current.IsClear);
        Assert.True(Mark.activeSelf);
    }

    [Fact]
    public void AWatchedAdAndTimeWaitedClearTheirQuests()
    {
        var host = Setup.Menu();
        var ads = Start<AdsQuest>((UnityAdsController.showCount + 1).ToString());
        var time = Start<TimeCheckQuest>("3");
        host.Run(1);
        Assert.False(ads.IsClear);
        Assert.False(time.IsClear);
        UnityAdsController.Instance.ShowRewarAds_Boost();
        host.Run(3);
        Assert.True(ads.IsClear);
        Assert.True(time.IsClear);
    }

    [Fact]
    public void QuestPageButtonRaisesItsEvent()
    {
        Setup.Menu();
        int raised = 0;
        QuestAlertUpdater.Instance.OnClickQuestPageButton += () => raised++;
        GameHost.Call("QuestAlertUpdater.OnClickQuestBtn");
        Assert.Equal(1, raised);
    }
}
