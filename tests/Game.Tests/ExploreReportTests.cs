/*
 * Goes from an area's summary to its battle reports and replays one. 35-4 supplies an empty
 * summary, 35-7 the report list, and 35-8 the replay for the report whose Check is clicked. The
 * replay opens over the reports, and closing it returns to them. A refused replay only shows the
 * server's message.
 */
using UnityEngine;
using Xunit;

public class ExploreReportTests : ExploreTestBase
{
    private const string REPORT = "Modules/Explore/ExploreReport/ScrollView/Layout";

    [Fact]
    public void TheSummaryOpensTheReportsAndACheckAsksForThatBattle()
    {
        Reply("35-1", NODES + ", " + Area(0, 0, Event(1, 1, 1, "银两x100")));
        Reply("35-4", "\"total\": {\"commonlist\": {\"proc\": 0, \"win\": 0, \"reward\": []}, \"bosslist\": {\"proc\": 0, \"win\": 0, \"lost\": 0, \"reward\": []}, " +
            "\"pvplist\": {\"win\": {\"proc\": 0, \"reward\": []}, \"lost\": {\"proc\": 0, \"reward\": []}}}");
        // etype 3 is shown as BOSS战斗 and etype 4 as 玩家抢夺; win 1 and 0 pick the "win" and "lose"
        // sprites, and the defender icon is "head_" followed by df_hero_id.
        Reply("35-7", "\"reportlist\": [" +
            "{\"btime\": 1700000000, \"etype\": 3, \"win\": 1, \"ak_hero_id\": 1001, \"ak_name\": \"李逍遥\", \"df_hero_id\": 1002, \"df_name\": \"林月如\"}, " +
            "{\"btime\": 1700003600, \"etype\": 4, \"win\": 0, \"ak_hero_id\": 1002, \"ak_name\": \"赵灵儿\", \"df_hero_id\": 1001, \"df_name\": \"李逍遥\"}]");
        // The replay reply is written whole, its $protobuf key naming BattleFightValue. The
        // resource 99902 in luckyinfo gets its name from the XmlResourceBaseCell entry parsed
        // next, so the reward reads 元宝 x20.
        File.WriteAllText(Path.Combine(mData, "35-8.json"), "{\"$protobuf\": \"BattleFightValue\", \"actionResult\": {\"result\": 1}, \"win\": 1, \"silver\": 500, " +
            "\"luckyinfo\": [{\"bid\": 9, \"ctype\": \"resource\", \"id\": 99902, \"num\": 20}]}");
        XmlModel.Parse("XmlResourceBaseCell", "<XmlResourceBaseCell><item id=\"99902\" name=\"元宝\"/></XmlResourceBaseCell>");
        Open();
        Assert.True(Player.RunUntil(() => Shown(Area() + "/Total")));
        Player.Click(Area() + "/Total");
        Assert.True(Player.RunUntil(() => Shown("Modules/Explore/ExploreTotal/Report")));

        Player.Click("Modules/Explore/ExploreTotal/Report");
        // The wait is on the second row's attacker name, so both rows are filled before they are
        // checked.
        Assert.True(Player.RunUntil(() => Player.Find(REPORT + "/Item1/Attacker/Name") != null && Text(REPORT + "/Item1/Attacker/Name") != ""));
        Assert.False(Shown("Modules/Explore/ExploreTotal"));
        // The expected time comes from the same TimeHelper.GetTime the screen would use, so the
        // check holds whatever offset it applies; it is formatted as two-digit hours, minutes and
        // seconds.
        System.DateTime time = TimeHelper.GetTime(1700000000);
        Assert.Equal(string.Format("发生于{0:00}:{1:00}:{2:00}", time.Hour, time.Minute, time.Second), Text(REPORT + "/Item0/Title/Time"));
        Assert.Equal("BOSS战斗", Text(REPORT + "/Item0/Title/Type"));
        Assert.Equal("win", Player.Find(REPORT + "/Item0/Result").GetComponent<UISprite>().spriteName);
        Assert.Equal("李逍遥", Text(REPORT + "/Item0/Attacker/Name"));
        Assert.Equal("林月如", Text(REPORT + "/Item0/Defender/Name"));
        Assert.Equal("head_1002", Player.Find(REPORT + "/Item0/Defender/Icon").GetComponent<UISprite>().spriteName);
        Assert.Equal("玩家抢夺", Text(REPORT + "/Item1/Title/Type"));
        Assert.Equal("lose", Player.Find(REPORT + "/Item1/Result").GetComponent<UISprite>().spriteName);

        // Item1's Check sends that report's btime, 1700003600, in the 35-8 request.
        Player.Click(REPORT + "/Item1/Check");
        Assert.Contains("\"btime\":1700003600", Request("35-8"));
        // The replay's fight shows over the reports; its close goes back to them.
        Assert.True(Player.RunUntil(() => Shown("Modules/Battle/Result") && Text("Modules/Battle/Result") != ""));
        Assert.Equal("胜利", Text("Modules/Battle/Result"));
        Assert.Equal("银两 x500", Text("Modules/Battle/Silver"));
        Assert.True(Player.RunUntil(() => Shown("Modules/Battle/Rewards/ListContent/Item0/Name")));
        Assert.Equal("元宝 x20", Text("Modules/Battle/Rewards/ListContent/Item0/Name"));
        Assert.True(Shown(REPORT));
        // One frame after the close, the battle module is gone and the report list is still shown.
        Player.Click("Modules/Battle/Close");
        Player.Frames(1);
        Assert.Null(Player.Find("Modules/Battle"));
        Assert.True(Shown(REPORT));

        // A replay the server refuses shows its message.
        File.WriteAllText(Path.Combine(mData, "35-8.json"), "{\"$protobuf\": \"BattleFightValue\", \"actionResult\": {\"result\": 0, \"msg\": \"战报已过期\"}}");
        Player.Click(REPORT + "/Item0/Check");
        Assert.True(Player.RunUntil(() => Player.Show().Contains("战报已过期")));
    }

    /// <summary>
    /// The same area path that the other explore test classes hold as a constant.
    /// </summary>
    private static string Area()
    {
        return "Modules/Explore/ExploreArea";
    }
}
