using UnityEngine;
using Xunit;

public class ExploreAreaTests : ExploreTestBase
{
    private const string AREA = "Modules/Explore/ExploreArea";

    /// <summary>
    /// Returns the first hero renderer under the map panel whose data is an XmlHero with body image
    /// "boss_2", or null if there is none; this tells the battle's opponent apart from any other
    /// renderer on the map.
    /// </summary>
    private static UIExploreHeroRender Enemy()
    {
        foreach (UIExploreHeroRender hero in Player.Find(AREA + "/Map/Panel").GetComponentsInChildren<UIExploreHeroRender>())
        {
            XmlHero data = hero.Data as XmlHero;
            if (data != null && data.body_img == "boss_2")
            {
                return hero;
            }
        }
        return null;
    }

    [Fact]
    public void TheLogCountsDownAndTheNextEventIsFoughtOnTheMapThenWrittenOut()
    {
        // The opening area starts with 30 seconds left, as the first assertion shows. The 35-3
        // reply adds a second event, and its first figure, 12, is the remaining time the screen
        // shows once it is fetched.
        Reply("35-1", NODES + ", " + Area(30, 4, Event(1, 1, 1, "银两x100")));
        Reply("35-3", Area(12, 12, Event(1, 1, 1, "银两x100") + ", " + Event(2, 2, 1, "龙珠x1")));
        Open();
        Assert.True(Player.RunUntil(() => Shown(AREA + "/Time") && Text(AREA + "/Time") == "剩余冒险时间: 00:00:30"));
        string log = Text(AREA + "/Description/ScrollView/Label");
        Assert.Contains("你发现了一个宝箱。\n[ffba00]你获得了以下奖励：[-]\n[48ff00]银两x100[-]", log);
        Assert.EndsWith("探索中...", log);

        // After two seconds the countdown reads 28 and the waiting line gains a "（2）" count.
        Player.Wait(2f);
        Assert.Equal("剩余冒险时间: 00:00:28", Text(AREA + "/Time"));
        Assert.EndsWith("探索中... （2）", Text(AREA + "/Description/ScrollView/Label"));

        // The next event is due: the area is asked again, the new battle's outcome stays hidden
        // while the map plays it.
        Assert.True(Player.RunUntil(() => Text(AREA + "/Description/ScrollView/Label").Contains("你遇到了[ff0000]山贼[-](战力[ff0000]3000[-])")));
        Assert.DoesNotContain("死亡", Text(AREA + "/Description/ScrollView/Label"));
        Assert.Equal("剩余冒险时间: 00:00:12", Text(AREA + "/Time"));
        // Two frames pass before the map's renderers are searched for the opponent.
        Player.Frames(2);
        UIExploreHeroRender enemy = Enemy();
        Assert.True(enemy.gameObject.activeSelf);

        // Under 5 seconds before the next event the monster dies and a chest shows where it stood.
        Assert.True(Player.RunUntil(() => Player.Find(AREA + "/Map/Panel/Chest").transform.localPosition.x == 150f));
        Assert.True(Shown(AREA + "/Map/Panel/Chest"));
        // The chest is checked first; 1.1 seconds later the opponent has been deactivated.
        Player.Wait(1.1f);
        Assert.False(enemy.gameObject.activeSelf);

        // Once the countdown reaches zero, the log holds the victory line and ends with the
        // closing line.
        Assert.True(Player.RunUntil(() => Text(AREA + "/Time") == "剩余冒险时间: 00:00:00"));
        log = Text(AREA + "/Description/ScrollView/Label");
        Assert.Contains("[ff0000]山贼[-]死亡，战斗胜利！", log);
        Assert.EndsWith("[ff0000]探索结束，请到领奖中心领奖！[-]", log);
        // Exactly one 35-3 request is logged, so reaching the end does not ask for the area again.
        Assert.Single(mServer.Log.FindAll(entry => entry.StartsWith("35-3 ")));
    }

    [Fact]
    public void AFinishedExplorationIsRefreshedWithItsNewEvents()
    {
        // With both figures at zero the exploration is already over, so the map offers Refresh;
        // clicking it fetches the 35-3 reply whose second event names 龙珠x1. The captured output is
        // the failure message if the wait times out.
        Reply("35-1", NODES + ", " + Area(0, 0, Event(1, 1, 1, "银两x100")));
        Reply("35-3", Area(0, 0, Event(1, 1, 1, "银两x100") + ", " + Event(2, 2, 1, "龙珠x1")));
        Open();
        Assert.True(Player.RunUntil(() => Shown(AREA + "/Map/Panel/Refresh")));
        Player.Frames(2);
        Player.Click(AREA + "/Map/Panel/Refresh");
        Assert.True(Player.RunUntil(() => Text(AREA + "/Description/ScrollView/Label").Contains("龙珠x1")), mOutput.ToString());
    }

    [Fact]
    public void AStoryShowsAChestAndTheAreaClosesOnlyOnceItsTimeIsUp()
    {
        // With 1 in place of the first test's 4, the screen reaches the 35-3 reply's 12 seconds
        // with no Wait in between.
        Reply("35-1", NODES + ", " + Area(30, 1, Event(1, 1, 1, "银两x100")));
        Reply("35-3", Area(12, 12, Event(1, 1, 1, "银两x100") + ", " + Event(2, 1, 1, "铜钱x50")));
        // The empty 35-9 reply answers the close request that is sent once the exploration has
        // ended.
        Reply("35-9", "");
        Open();
        Assert.True(Player.RunUntil(() => Text(AREA + "/Time") == "剩余冒险时间: 00:00:12"));
        Player.Frames(2);
        // GetComponentInChildren takes the first renderer on the panel, which at this point is the
        // hero on the map.
        UIExploreHeroRender owner = Player.Find(AREA + "/Map/Panel").GetComponentInChildren<UIExploreHeroRender>();
        Assert.True(owner.gameObject.activeSelf);

        // 3 seconds before the next event (here the end) the hero fades out and the story's chest fades in.
        Player.Wait(10.5f);
        Assert.False(owner.gameObject.activeSelf);
        Assert.True(Shown(AREA + "/Map/Panel/Chest"));

        // A close before the time is up only pops up a refusal and sends no 35-9 request.
        Player.Click(AREA + "/Close");
        Assert.Contains("探索结束后才能关闭界面。", Player.Show("Popups"));
        Assert.DoesNotContain(mServer.Log, entry => entry.StartsWith("35-9 "));

        Assert.True(Player.RunUntil(() => Text(AREA + "/Description/ScrollView/Label").Contains("探索结束")));
        Assert.Contains("铜钱x50", Text(AREA + "/Description/ScrollView/Label"));
        // After the end, the close sends 35-9 and the area object is removed.
        Player.Click(AREA + "/Close");
        Request("35-9");
        Assert.True(Player.RunUntil(() => Player.Find(AREA) == null));
    }
}
