/*
 * Covers two views opened from an exploration area: the list of pending encounters and the
 * summary. Encounters come from 35-5; an answer goes out as 35-6, and its reply sets the new count
 * shown on the area and pops up its message. The summary is built from the 35-4 reply's three
 * parts, each with counts and a reward list.
 */
using UnityEngine;
using Xunit;

public class ExploreMeetingTests : ExploreTestBase
{
    private const string AREA = "Modules/Explore/ExploreArea";
    private const string MEETING = "Modules/Explore/ExploreMeeting/ScrollView/Layout";
    private const string SELECTOR = "Modules/Explore/ExploreMeetSelector";

    [Fact]
    public void AnEncounterIsAnsweredWithTheChosenOptionAndLeavesTheList()
    {
        // The last Area argument, 2, is the pending encounter count shown on Special/Number.
        Reply("35-1", NODES + ", " + Area(100, 100, Event(1, 1, 1, "银两x100"), 2));
        Reply("35-5", "\"advlist\": [{\"advid\": 1}, {\"advid\": 2}]");
        // This reply is written as a whole object rather than through Reply; result 1 counts as
        // success, msg pops up, and adv_cout, 1, replaces the count.
        File.WriteAllText(Path.Combine(mData, "35-6.json"), "{\"actionResult\": {\"result\": 1, \"msg\": \"你获得了银两x500\"}, \"adv_cout\": 1}");
        Open();
        Assert.True(Player.RunUntil(() => Shown(AREA + "/Special/Number") && Text(AREA + "/Special/Number") == "2"));

        Player.Click(AREA + "/Special");
        // Items follow the order of advlist, advid 1 at Item0 and advid 2 at Item1; their names do
        // not come from the reply.
        Assert.True(Player.RunUntil(() => Player.Find(MEETING + "/Item1/Label") != null && Text(MEETING + "/Item1/Label") == "迷路的孩子"));
        Assert.Equal("神秘老人", Text(MEETING + "/Item0/Label"));

        // Item0's button opens the selector for advid 1, with its two options on Select1 and
        // Select2.
        Player.Click(MEETING + "/Item0/Button");
        Player.Frames(2);
        Assert.Equal("神秘老人", Text(SELECTOR + "/Title/Label"));
        Assert.Equal("路边坐着一位老人。", Text(SELECTOR + "/Description"));
        Assert.Equal("帮助", Text(SELECTOR + "/Select1/Label"));
        Assert.Equal("离开", Text(SELECTOR + "/Select2/Label"));

        // Confirming with no option chosen is refused.
        Player.Click(SELECTOR + "/Confirm");
        Assert.Contains("请先作出选择。", Player.Show("Popups"));

        // Choosing the second option and confirming sends advid 1 with select 2 in the 35-6
        // request.
        Player.Click(SELECTOR + "/Select2");
        Player.Click(SELECTOR + "/Confirm");
        string request = Request("35-6");
        Assert.Contains("\"advid\":1", request);
        Assert.Contains("\"select\":2", request);
        Assert.True(Player.RunUntil(() => Text(AREA + "/Special/Number") == "1"));
        Assert.Null(Player.Find(SELECTOR));
        Assert.Contains("你获得了银两x500", Player.Show("Popups"));
        // The answered encounter leaves the list, so the remaining one moves up to Item0 and Item1
        // is gone.
        Player.Frames(2);
        Assert.Equal("迷路的孩子", Text(MEETING + "/Item0/Label"));
        Assert.Null(Player.Find(MEETING + "/Item1"));
    }

    [Fact]
    public void TheSummaryShowsEachPartWithItsRewards()
    {
        // One reward entry is reused throughout: the two in commonlist give two goods renderers,
        // while the empty list under pvplist.lost gives none.
        string reward = "{\"bid\": 6, \"id\": 12091, \"num\": 2, \"ctype\": \"item_consume\"}";
        Reply("35-1", NODES + ", " + Area(0, 0, Event(1, 1, 1, "银两x100")));
        // Each count lands in its own label; for example, commonlist proc 3 and win 2 become the 3
        // and 2 in Common/Label.
        Reply("35-4", "\"total\": {\"commonlist\": {\"proc\": 3, \"win\": 2, \"reward\": [" + reward + ", " + reward + "]}, " +
            "\"bosslist\": {\"proc\": 1, \"win\": 1, \"lost\": 0, \"reward\": [" + reward + "]}, " +
            "\"pvplist\": {\"win\": {\"proc\": 2, \"reward\": [" + reward + "]}, \"lost\": {\"proc\": 1, \"reward\": []}}}");
        Open();
        Assert.True(Player.RunUntil(() => Shown(AREA + "/Total")));

        Player.Click(AREA + "/Total");
        const string TOTAL = "Modules/Explore/ExploreTotal/ScrollView";
        // The wait is for a filled label, because being shown alone comes before the text is set.
        Assert.True(Player.RunUntil(() => Shown(TOTAL + "/Common/Label") && Text(TOTAL + "/Common/Label") != ""));
        Assert.Equal("共进行了[ff7700]3[-]次探索，其中击杀怪物[ff7700]2[-]次，共获得：", Text(TOTAL + "/Common/Label"));
        Assert.StartsWith("共发现BOSS怪物[ff7700]1[-]个，成功战胜[ff7700]1[-]次，失败[ff0000]0[-]次", Text(TOTAL + "/Boss/Label"));
        Assert.Equal("共遭遇并成功抢夺了其他帮派玩家[ff7700]2[-]次，获得了：", Text(TOTAL + "/PvPWin/Label"));
        Assert.Equal("共被其他帮派玩家抢夺了[ff7700]1[-]次，损失了：", Text(TOTAL + "/PvPLost/Label"));
        Assert.Equal(2, Player.Find(TOTAL + "/Common/Reward").GetComponentsInChildren<UIGoodsItemRenderer>().Length);
        Assert.Empty(Player.Find(TOTAL + "/PvPLost/Reward").GetComponentsInChildren<UIGoodsItemRenderer>());
    }
}
