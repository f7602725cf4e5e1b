/*
 * Drives the MoreActivity screen on its LuxuryDraw tab through canned server replies and checks
 * what it renders. The constructor registers a resource table row and the replies for a draw
 * (24-21) and for the final gift (24-22). Open replies to 24-20 with three tiers built by Tier,
 * picks the tab, shows the module and waits until the time label is filled in, so every test calls
 * Open before it reads the screen. Tab clicks a tier button and then gives the screen two frames
 * to rebuild before anything is asserted.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The luxury draw (MoreActivity's "LuxuryDraw" tab): its three tiers, the spin to the drawn prize,
/// and the final-gift panel.
/// </summary>
public class LuxuryDrawTests : ActivitiesTestBase
{
    /// <summary>
    /// Root of the LuxuryDraw content under the MoreActivity module; every lookup below is built
    /// from it.
    /// </summary>
    private const string SCREEN = "Modules/MoreActivity/Content/LuxuryDraw";
    /// <summary>
    /// The one goods entry: ctype item_consume with bid 6, unlike the resource entries from Prize
    /// with bid 9, so its name comes from XmlItemDirect rather than XmlResourceBaseCell.
    /// </summary>
    private const string GOODS = "{\"id\": 201, \"num\": 1, \"bid\": 6, \"ctype\": \"item_consume\"}";

    public LuxuryDrawTests()
    {
        Table("XmlResourceBaseCell", "<item id=\"99902\" name=\"元宝\" quality=\"5\" head_icon=\"gold\"/>");
        // The draw reply holds a single prize, 99913, which sits at index 5 of every tier's list.
        Reply("24-21", "{\"actionResult\": {\"result\": 1}, \"item\": " + Prize(99913) + "}");
        // The final-gift reply holds two prizes in an array, so the reward popup grows an Item1
        // row, which the first test waits for.
        Reply("24-22", "{\"actionResult\": {\"result\": 1}, \"item\": [" + Prize(99902) + ", " + Prize(99914) + "]}");
    }

    /// <summary>
    /// Builds one resource entry with num 1, bid 9 and the given id.
    /// </summary>
    private static string Prize(int id)
    {
        return "{\"id\": " + id + ", \"num\": 1, \"bid\": 9, \"ctype\": \"resource\"}";
    }

    /// <summary>
    /// A tier of eight prizes, the first a goods (item 201), the fifth from the end (position 5) being 99913.
    /// </summary>
    private static string Tier(int type, int point, int cost)
    {
        // Order matters to the tests: the goods is at index 0, 99913 at index 5, and 99902 at
        // indices 1, 4 and 7.
        string list = string.Join(", ", GOODS, Prize(99902), Prize(99914), Prize(99901), Prize(99902), Prize(99913), Prize(99914), Prize(99902));
        // point is the score a draw on this tier grants and consume is its cost in 99902. Tier(3,
        // 60, 100) gives the "100" cost label and the 60-point label on the third tab.
        return "{\"type\": " + type + ", \"point\": " + point + ", \"consume\": {\"id\": 99902, \"num\": " + cost + ", \"bid\": 9, \"ctype\": \"resource\"}, \"list\": [" + list + "]}";
    }

    private void Open(int scoreCur, int levelSpec)
    {
        // Daily counts show max minus cur: tier one 10 - 2 = 8, tier three 3 - 0 = 3, tier two 5 -
        // 0 = 5, which drops to 4 after one draw. scoreCur and levelSpec come from the caller.
        Reply("24-20", "{\"actionResult\": {\"result\": 1}, \"time_str\": \"12月1日-12月7日\", \"levelFirCur\": 2, \"levelFirMax\": 10," +
            " \"levelTwoCur\": 0, \"levelTwoMax\": 5, \"levelThreeCur\": 0, \"levelThreeMax\": 3, \"levelSpec\": " + levelSpec + "," +
            " \"scoreCur\": " + scoreCur + ", \"scoreMax\": 100, \"item\": [" + Tier(1, 10, 20) + ", " + Tier(2, 30, 50) + ", " + Tier(3, 60, 100) + "]," +
            " \"item_reward\": [" + Prize(99902) + ", " + Prize(99914) + "]}");
        // Set before Show so the module opens straight on the LuxuryDraw tab.
        ModelManager.GetModel<MoreActivityModel>().defaultModule = "LuxuryDraw";
        ModuleManager.Show("MoreActivity");
        Request("24-20");
        // The time label is only filled from the 24-20 reply, so waiting on it confirms the reply
        // has been applied.
        Assert.True(Player.RunUntil(() => Text(SCREEN + "/Canvas/LabelDesc") == "活动时间12月1日-12月7日"));
    }

    /// <summary>
    /// Reads the Name label of the goods renderer inside a draw cell.
    /// </summary>
    private static string Name(LuxuryDrawItemRenderer cell)
    {
        return cell.GetComponentInChildren<UIGoodsItemRenderer>().transform.Find("Name").GetComponent<UILabel>().text;
    }

    private static void Tab(string tab)
    {
        Player.Click(SCREEN + "/Canvas/Tab/" + tab);
        Player.Frames(2);
    }

    [Fact]
    public void EachTierShowsItsPrizesAndADrawSpinsToThePrizeThenTheFinalGiftIsClaimed()
    {
        // Score 80 of 100 with the final gift not yet taken.
        Open(80, 0);
        Tab("TabThree");
        // Eight cells, one for each entry from Tier.
        Assert.Equal(8, Player.Find(SCREEN + "/Canvas/Bg/Grid").transform.childCount);
        Assert.Equal("100", Text(SCREEN + "/Canvas/Bg/BtnDraw/Sprite/Icon/Label"));
        Assert.Equal("[00ff00]获得60积分", Text(SCREEN + "/Canvas/Bg/BtnDraw/Sprite/Label"));
        Assert.Equal("今日次数：3", Text(SCREEN + "/Canvas/Bottom/Sprite/Label"));
        Tab("TabFir");
        Assert.Equal("20", Text(SCREEN + "/Canvas/Bg/BtnDraw/Sprite/Icon/Label"));
        Assert.Equal("今日次数：8", Text(SCREEN + "/Canvas/Bottom/Sprite/Label"));
        Tab("TabTwo");
        Assert.Equal(8, Player.Find(SCREEN + "/Canvas/Bg/Grid").transform.childCount);
        Assert.Equal("50", Text(SCREEN + "/Canvas/Bg/BtnDraw/Sprite/Icon/Label"));
        Assert.Equal("gold", Player.Find(SCREEN + "/Canvas/Bg/BtnDraw/Sprite/Icon").GetComponent<UISprite>().spriteName);
        Assert.Equal("当前积分80/100", Text(SCREEN + "/Canvas/Bottom/ProgressBg/Label"));

        Player.Click(SCREEN + "/Canvas/Bg/BtnDraw");
        // The draw request carries the tab's tier type as ltype, 2 for TabTwo.
        Assert.EndsWith("{\"ltype\":2}", Request("24-21"));
        // The Box stays active while the spin runs and is hidden again once the reward popup
        // appears.
        Assert.True(Player.RunUntil(() => Player.Find(SCREEN + "/Box").activeSelf));
        Assert.True(Player.RunUntil(() => Player.Find("Popups/RewardPopup/ScrollView/ListContent/Item0") != null));
        Assert.False(Player.Find(SCREEN + "/Box").activeSelf);
        // 80 plus tier two's 30 points gives 110, shown above the maximum of 100.
        Assert.Equal("当前积分110/100", Text(SCREEN + "/Canvas/Bottom/ProgressBg/Label"));
        Assert.Equal("今日次数：4", Text(SCREEN + "/Canvas/Bottom/Sprite/Label"));
        Player.Click("Popups/RewardPopup/CloseButton");

        // With 110 of 100 points and levelSpec 0, the final-gift panel offers the claim caption.
        Player.Click(SCREEN + "/Canvas/Bottom/BtnReward");
        Player.Frames(2);
        Assert.Equal("领取奖励", Text(SCREEN + "/LuxuryDrawReward/Canvas/BtnReward"));
        // Two rows, one for each entry of item_reward in the open reply.
        Assert.Equal(2, Player.Find(SCREEN + "/LuxuryDrawReward/Canvas/RewardPanel/RewardList").transform.childCount);
        Player.Click(SCREEN + "/LuxuryDrawReward/Canvas/BtnReward");
        // Claiming closes the panel before the 24-22 request is answered.
        Assert.False(Player.Find(SCREEN + "/LuxuryDrawReward").activeSelf);
        Request("24-22");
        Assert.True(Player.RunUntil(() => Player.Find("Popups/RewardPopup/ScrollView/ListContent/Item1") != null));
        // After the claim the screen asks for 24-20 again, so the server log holds two open
        // requests.
        Assert.True(Player.RunUntil(() => mServer.Log.FindAll(e => e.StartsWith("24-20")).Count == 2));
    }

    [Fact]
    public void PrizesShowTheirOwnNamesDuringTheSpinAndInTheRewardPopup()
    {
        // Replaces the tables so that resource 1 and 99902 have names and goods 201 has its own
        // name in XmlItemDirect.
        Table("XmlResourceBaseCell", "<item id=\"1\" name=\"银两\"/><item id=\"99902\" name=\"元宝\" head_icon=\"gold\"/>");
        Table("XmlItemDirect", "<item id=\"201\" name=\"大还丹\"/>");
        // This draw yields the goods entry instead of 99913.
        Reply("24-21", "{\"actionResult\": {\"result\": 1}, \"item\": " + GOODS + "}");
        Open(80, 0);
        Tab("TabFir");
        Player.Click(SCREEN + "/Canvas/Bg/BtnDraw");
        Assert.True(Player.RunUntil(() => Player.Find(SCREEN + "/Box").activeSelf));
        LuxuryDrawItemRenderer[] cells = Player.Find(SCREEN + "/Canvas/Bg/Grid").GetComponentsInChildren<LuxuryDrawItemRenderer>();
        Assert.Contains(cells, cell => ((ResourceValue)cell.Data).tid == 1);
        // The goods cell at index 0 shows its XmlItemDirect name followed by " x1".
        Assert.Equal("大还丹 x1", Name(cells[0]));
        // Indices 1, 4 and 7 are the three 99902 entries from Tier.
        Assert.All(new[] { cells[1], cells[4], cells[7] }, cell => Assert.Equal("元宝 x1", Name(cell)));

        Assert.True(Player.RunUntil(() => Player.Find("Popups/RewardPopup/ScrollView/ListContent/Item0/Name") != null));
        // The popup names the drawn goods by its own name.
        Assert.Equal("大还丹 x1", Text("Popups/RewardPopup/ScrollView/ListContent/Item0/Name"));
    }

    [Theory]
    [InlineData(30, 0, "领取奖励")]
    [InlineData(100, 1, "已领取")]
    public void TheFinalGiftCannotBeClaimedBelowTheScoreOrTwice(int scoreCur, int levelSpec, string caption)
    {
        Open(scoreCur, levelSpec);
        Player.Click(SCREEN + "/Canvas/Bottom/BtnReward");
        Player.Frames(2);
        Assert.Equal("当天抽奖累计达到[00ff00]100积分[-]可领取最终大礼\n次日[ffff00]0点[-]清空积分", Text(SCREEN + "/LuxuryDrawReward/Canvas/LabelDesc"));
        Assert.Equal(caption, Text(SCREEN + "/LuxuryDrawReward/Canvas/BtnReward"));
        Assert.False(Player.Find(SCREEN + "/LuxuryDrawReward/Canvas/BtnReward").GetComponent<UIButton>().isEnabled);
    }
}
