/*
 * Drives the MoreActivity screen on its RechargeRelax tab through canned replies. Open replies to
 * 25-9 with four day entries and to the claim request 25-10, shows the module, and waits until the
 * third day row is built plus two frames. Day 999 is the luxury box: it feeds the box preview and
 * never gets its own day row. The tests cover the day list, the countdown, claiming, day previews,
 * a disabled claim and a failed open.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The recharge giveaway (MoreActivity's "RechargeRelax" tab): the day list, claiming today's gift
/// and the luxury box.
/// </summary>
public class RechargeRelaxTests : ActivitiesTestBase
{
    private const string SCREEN = "Modules/MoreActivity/Content/RechargeRelax";

    /// <summary>
    /// The first reward's num equals the day, so day 3's preview shows "x3".
    /// </summary>
    private static string Day(int day, int ngold, int cgold, int has)
    {
        return "{\"day\": " + day + ", \"ngold\": " + ngold + ", \"cgold\": " + cgold + ", \"has\": " + has +
            ", \"reward\": [{\"id\": 99902, \"num\": " + day + ", \"bid\": 9, \"ctype\": \"resource\"}, {\"id\": 99914, \"num\": 1, \"bid\": 9, \"ctype\": \"resource\"}]}";
    }

    private void Open(int todayHas)
    {
        // curDay is 2. remainingTime 90061 = 86400 + 3600 + 61, shown as 1 day, 1 hour, 01 min 01
        // s. Today's has flag comes from the caller.
        Reply("25-9", "{\"actionResult\": {\"result\": 1}, \"curDay\": 2, \"time_str\": \"12月1日-12月7日\", \"remainingTime\": 90061," +
            " \"listvo\": [" + Day(1, 60, 60, 2) + ", " + Day(2, 60, 100, todayHas) + ", " + Day(3, 300, 0, 0) + ", " + Day(999, 1000, 160, 0) + "]}");
        // This reply carries result at the top level rather than under actionResult.
        Reply("25-10", "{\"result\": 1}");
        ModelManager.GetModel<MoreActivityModel>().defaultModule = "RechargeRelax";
        ModuleManager.Show("MoreActivity");
        // The open request sends an empty object.
        Assert.Equal("25-9 {}", Request("25-9"));
        Assert.True(Player.RunUntil(() => Player.Find(SCREEN + "/Center/DayRwardCanvas/ScrollView/ListContent/Item2/Day") != null));
        Player.Frames(2);
    }

    [Fact]
    public void TheDaysShowTodaysGiftIsClaimedAndTheLuxuryBoxPreviewed()
    {
        Open(1);
        string list = SCREEN + "/Center/DayRwardCanvas/ScrollView/ListContent";
        Assert.Equal("第1天", Text(list + "/Item0/Day"));
        Assert.Equal("第3天", Text(list + "/Item2/Day"));
        // Only three day rows appear; the day-999 entry is left out.
        Assert.Null(Player.Find(list + "/Item3"));
        Assert.NotNull(Player.Find(list + "/Item1/Rewards/Item1"));
        // Built from today's ngold 60 and the current day 2.
        Assert.Equal("每日充值[ffff00]60[-]元宝可领取：[00FFFF]第2天礼包[-]", Text(SCREEN + "/Center/DayRwardCanvas/Label"));
        // Shows today's cgold over its ngold.
        Assert.Equal("当日充值:[00ff00]100/60[-]", Text(SCREEN + "/PreviewCanvas/DayRechargeLabel"));
        Assert.Equal("剩余时间:1天1小时01分01秒", Text(SCREEN + "/PreviewCanvas/SurTimeLabel"));
        // One second later the countdown shows one second less.
        Player.Wait(1);
        Assert.Equal("剩余时间:1天1小时01分00秒", Text(SCREEN + "/PreviewCanvas/SurTimeLabel"));

        Player.Click(SCREEN + "/Center/ReceiveBtn");
        // The claim sends the current day.
        Assert.EndsWith("{\"day\":2}", Request("25-10"));
        Assert.True(Player.RunUntil(() => Player.Find("Popups/RewardPopup/ScrollView/ListContent/Item1") != null));
        Assert.Equal("已领取", Text(SCREEN + "/Center/ReceiveBtn/Label"));
        Assert.False(Player.Find(SCREEN + "/Center/ReceiveBtn").GetComponent<UIButton>().isEnabled);
        Player.Click("Popups/RewardPopup/CloseButton");

        Assert.True(Player.Find(SCREEN + "/Top/LuxuryBox").activeSelf);
        Player.Click(SCREEN + "/Top/LuxuryBox");
        Assert.Equal("豪华宝箱预览", Text("Popups/RewardPreviewPopup/Title"));
        // The luxury box preview uses day 999's cgold 160 over its ngold 1000.
        Assert.Equal("[f9fc06]当前充值:[-][ff0600]160/1000[-]", Text("Popups/RewardPreviewPopup/Desc2"));
    }

    [Fact]
    public void APreviewRowShowsItsDayAndOpensThatDaysBox()
    {
        // Names 99902 so the preview rows get readable names.
        Table("XmlResourceBaseCell", "<item id=\"99902\" name=\"元宝\"/>");
        Open(1);
        string row = SCREEN + "/PreviewCanvas/ScrollView/ListContent/Item2";
        Assert.Equal("第3天", Text(row + "/Day"));
        // Clicking a preview row opens that day's box, whose first reward is 99902 with num 3.
        Player.Click(row);
        Assert.Equal("第3天宝箱", Text("Popups/RewardPreviewPopup/Title"));
        Assert.True(Player.RunUntil(() => Player.Find("Popups/RewardPreviewPopup/ScrollView/ListContent/Item1/Name") != null));
        Assert.Equal("元宝 x3", Text("Popups/RewardPreviewPopup/ScrollView/ListContent/Item0/Name"));
    }

    [Fact]
    public void TodaysGiftUnmetCannotBeClaimed()
    {
        // With has 0 the button stays disabled even though day 2 shows 100 recharged against 60,
        // so the state follows has rather than the amounts.
        Open(0);
        Assert.Equal("领取", Text(SCREEN + "/Center/ReceiveBtn/Label"));
        Assert.False(Player.Find(SCREEN + "/Center/ReceiveBtn").GetComponent<UIButton>().isEnabled);
        Player.Click(SCREEN + "/Center/ReceiveBtn");
        Player.Frames(5);
        // Clicking the disabled button sends no claim.
        Assert.DoesNotContain(mServer.Log, e => e.StartsWith("25-10"));
    }

    [Fact]
    public void AFailedOpenShowsTheMessage()
    {
        // A result of 0 makes the screen show msg in an alert.
        Reply("25-9", "{\"actionResult\": {\"result\": 0, \"msg\": \"活动未开启\"}}");
        ModelManager.GetModel<MoreActivityModel>().defaultModule = "RechargeRelax";
        ModuleManager.Show("MoreActivity");
        Request("25-9");
        Assert.True(Player.RunUntil(() => Player.Find("Popups/Alert") != null));
        Assert.Equal("活动未开启", Text("Popups/Alert/Message"));
    }
}
