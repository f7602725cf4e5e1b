using UnityEngine;
using Xunit;

/// <summary>
/// The growth plan (MoreActivity's first tab): buying the plan and claiming the gold of a level.
/// </summary>
public class GrowthProjectTests : ActivitiesTestBase
{
    private const string SCREEN = "Modules/MoreActivity/Content/GrowthProject";

    public GrowthProjectTests()
    {
        Table("XmlResourceBaseCell", "<item id=\"99902\" name=\"元宝\" quality=\"5\" head_icon=\"gold\"/>");
        Reply("24-7", "{\"actionResult\": {\"result\": 1}, \"buy\": 1000, \"get\": 0, \"list\": \"10|100|2,20|200|1,30|300|0\"}");
        Reply("24-8", "{\"result\": 1}");
    }

    private void Open(int gold)
    {
        Enter("{\"level\": 25, \"gold\": " + gold + "}");
        ModuleManager.Show("MoreActivity");
        Request("24-7");
        Assert.True(Player.RunUntil(() => Player.Find(SCREEN + "/RewardList/ScrollPanel/Item2/Title/Label") != null));
        Player.Frames(2);
    }

    [Fact]
    public void BuyingThePlanSendsTypeOneAndShowsItBought()
    {
        Open(1500);
        Assert.Equal("[990066]20级成长计划[-]", Text(SCREEN + "/RewardList/ScrollPanel/Item1/Title/Label"));
        Assert.True(Player.Find(SCREEN + "/Buy").GetComponent<UIButton>().isEnabled);

        Player.Click(SCREEN + "/Buy");
        Assert.EndsWith("{\"type\":1}", Request("24-8"));
        Assert.True(Player.RunUntil(() => Player.Find("Popups/LabelAlert") != null));
        Assert.Equal("购买成功\n\n[00FF00]成长计划[-]", Text("Popups/LabelAlert/Label"));
    }

    [Fact]
    public void ClaimingALevelSendsItAndShowsItsGold()
    {
        Open(0);
        string row = SCREEN + "/RewardList/ScrollPanel/Item1";
        Assert.Equal("[993300]达到20级即可领取200元宝[-]", Text(row + "/Description"));
        Assert.False(Player.Find(SCREEN + "/RewardList/ScrollPanel/Item0/GetReward").GetComponent<UIButton>().isEnabled);
        Assert.Equal("已领取", Text(SCREEN + "/RewardList/ScrollPanel/Item0/GetReward/Label"));

        Player.Click(row + "/GetReward");
        Assert.Contains("\"level\":20", Request("24-8"));
        Assert.True(Player.RunUntil(() => Player.Find("Popups/RewardPopup/ScrollView/ListContent/Item0") != null));
    }

    [Fact]
    public void BuyingWithoutTheGoldShowsTheMoneyAlertAndSendsNothing()
    {
        Open(999);
        Player.Click(SCREEN + "/Buy");
        Player.Frames(5);
        Assert.NotNull(Player.Find("Popups/MoneyAlert"));
        Assert.DoesNotContain(mServer.Log, e => e.StartsWith("24-8"));
    }
}
