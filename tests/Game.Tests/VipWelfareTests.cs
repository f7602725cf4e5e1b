/*
 * Each test logs in at a given VIP level and opens the tab, which asks 25-15 before its reward
 * rows appear; 25-16 is the claim. Both replies succeed unless a test changes them.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The VIP daily welfare (MoreActivity's "VipWelfare" tab): the rewards of the player's VIP level
/// and claiming them.
/// </summary>
public class VipWelfareTests : ActivitiesTestBase
{
    private const string SCREEN = "Modules/MoreActivity/Content/VipWelfare";

    public VipWelfareTests()
    {
        // Rewards are joined by "|", so VIP 2 has two rows (Item0 and Item1) while VIP 1 has one.
        Table("XmlVip", "<item id=\"1\" VIP_gift=\"9,99902,10\"/><item id=\"2\" VIP_gift=\"9,99902,50|1,2001,1\"/>");
        Reply("25-15", "{\"result\": 1, \"cold_time\": 0}");
        Reply("25-16", "{\"result\": 1}");
    }

    private void Open(int vip)
    {
        Enter("{\"level\": 30, \"vip_lv\": " + vip + "}");
        ModelManager.GetModel<MoreActivityModel>().defaultModule = "VipWelfare";
        ModuleManager.Show("MoreActivity");
        // Opening the tab sends 25-15; the rows are waited for only after it.
        Request("25-15");
        Assert.True(Player.RunUntil(() => Player.Find(SCREEN + "/VipWelfare/ScrollPanel/Item0") != null));
        Player.Frames(2);
    }

    [Fact]
    public void TheLevelsRewardsShowAndClaimingThemDisablesTheButton()
    {
        Open(2);
        Assert.Equal("VIP2每日福利", Text(SCREEN + "/VipWelfare/Title/Label"));
        Assert.NotNull(Player.Find(SCREEN + "/VipWelfare/ScrollPanel/Item1"));
        UIButton button = Player.Find(SCREEN + "/VipWelfare/GetWelfare").GetComponent<UIButton>();
        Assert.True(button.isEnabled);

        Player.Click(SCREEN + "/VipWelfare/GetWelfare");
        Request("25-16");
        // The reward popup lists both VIP 2 rewards before the button is checked.
        Assert.True(Player.RunUntil(() => Player.Find("Popups/RewardPopup/ScrollView/ListContent/Item1") != null));
        Assert.False(button.isEnabled);
    }

    [Fact]
    public void APlayerBelowVipOneSeesVipOneAndIsToldInsteadOfClaiming()
    {
        Open(0);
        // Below VIP 1 the title shows VIP 1's page, written with a space before 每日福利, unlike the
        // VIP 2 title.
        Assert.Equal("VIP1 每日福利", Text(SCREEN + "/VipWelfare/Title/Label"));
        Player.Click(SCREEN + "/VipWelfare/GetWelfare");
        Assert.Equal("成为VIP玩家可每日领取福利哦！", Text("Popups/LabelAlert/Label"));
        Player.Frames(5);
        // No claim request is sent for a player at VIP 0.
        Assert.DoesNotContain(mServer.Log, e => e.StartsWith("25-16"));
    }
}
