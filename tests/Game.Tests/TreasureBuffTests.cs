/*
 * The constructor builds the treasure and attribute tables, logs in with 600 of item 12093 and
 * three treasures, opens the tab and waits until the third row's Buff label exists. Each test sets
 * its 36-5 reply before clicking. It then checks the totals, the activation popup, and the request
 * and its outcome.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The treasure collection bonuses (MoreActivity's "TreasureBuff" tab): the totals of the activated
/// treasures, and activating one.
/// </summary>
public class TreasureBuffTests : ActivitiesTestBase
{
    private const string SCREEN = "Modules/MoreActivity/Content/TreasureBuff";

    public TreasureBuffTests()
    {
        // list_attribute1 is the "type,value" bonus counted once a treasure is activated. In
        // list_attribute2, the "6,12093,580" entry becomes the popup's NeedNum and the "9,99901,N"
        // entry its Silver.
        Table("XmlItemTreasure",
            "<item id=\"3001\" name=\"青龙玉\" list_attribute1=\"1,100\" list_attribute2=\"6,12093,580|9,99901,10000\"/>" +
            "<item id=\"3002\" name=\"白虎符\" list_attribute1=\"2,30\" list_attribute2=\"6,12093,580|9,99901,20000\"/>" +
            "<item id=\"3003\" name=\"朱雀羽\" list_attribute1=\"1,50\" list_attribute2=\"6,12093,900|9,99901,30000\"/>");
        Table("XmlNumericBaseCell",
            "<item id=\"1\" num_type=\"1\" display=\"生命\" display_st=\"生命\"/>" +
            "<item id=\"2\" num_type=\"1\" display=\"攻击\" display_st=\"攻击\"/>");
        // activate 2 counts as activated (only 3001 adds to the totals, giving 生命 +100 and 1/3).
        // 3002 with 1 can be activated, and 3003 with 0 gets a disabled button.
        Enter("{\"level\": 30, \"directList\": [{\"item_id\": 12093, \"num\": 600}]," +
            " \"treasureCollectList\": [{\"id\": 3001, \"activate\": 2}, {\"id\": 3002, \"activate\": 1}, {\"id\": 3003, \"activate\": 0}]}");
        // The default module is set before Show so that the TreasureBuff tab opens.
        ModelManager.GetModel<MoreActivityModel>().defaultModule = "TreasureBuff";
        ModuleManager.Show("MoreActivity");
        Assert.True(Player.RunUntil(() => Player.Find(SCREEN + "/ScrollView/Content/Grid/Item2/Buff") != null));
        Player.Frames(2);
    }

    [Fact]
    public void TheTotalsCountTheActivatedAndActivatingOneAddsIt()
    {
        Reply("36-5", "{\"result\": 1}");
        Assert.Equal("生命: [00ff00]+100", Text(SCREEN + "/Buff/Label0"));
        // 攻击 is still 0 because 3002, the only type-2 treasure counted later, is not activated
        // yet.
        Assert.Equal("攻击: [00ff00]+0", Text(SCREEN + "/Buff/Label1"));
        // The table has two attribute types, so the third total label stays hidden.
        Assert.False(Player.Find(SCREEN + "/Buff/Label2").activeSelf);
        Assert.Equal("1/3", Text(SCREEN + "/Buff/ValNum"));
        Assert.Equal("[01fd30]600", Text(SCREEN + "/HaveNum"));
        Assert.Equal("攻击+30", Text(SCREEN + "/ScrollView/Content/Grid/Item1/Buff"));

        Player.Click(SCREEN + "/ScrollView/Content/Grid/Item1");
        Player.Frames(2);
        Assert.Equal("580", Text(SCREEN + "/HeroBuffAlert/NeedNum"));
        Assert.Equal("20000", Text(SCREEN + "/HeroBuffAlert/Silver"));
        Player.Click(SCREEN + "/HeroBuffAlert/ActivateBtn");
        // The request body carries the id of the clicked treasure, 3002.
        Assert.EndsWith("{\"id\":3002}", Request("36-5"));

        Assert.True(Player.RunUntil(() => Text(SCREEN + "/Buff/ValNum") == "2/3"));
        // The activated 3002 adds its "2,30" bonus to the 攻击 total.
        Assert.Equal("攻击: [00ff00]+30", Text(SCREEN + "/Buff/Label1"));
        Assert.Equal("激活成功", Text("Popups/LabelAlert/Label"));
        Assert.False(Player.Find(SCREEN + "/HeroBuffAlert").activeSelf);
        Player.Frames(2);
        Assert.True(Player.Find(SCREEN + "/ScrollView/Content/Grid/Item1/Activated").activeSelf);
    }

    [Fact]
    public void OnlyAnEntryThatCanBeActivatedHasALiveButtonAndARefusalShowsItsMessage()
    {
        Reply("36-5", "{\"result\": 0, \"status\": 0, \"msg\": \"材料不足\"}");
        Player.Click(SCREEN + "/ScrollView/Content/Grid/Item2");
        Player.Frames(2);
        // 3003 has activate 0, so its popup button is disabled.
        Assert.False(Player.Find(SCREEN + "/HeroBuffAlert/ActivateBtn").GetComponent<UIButton>().isEnabled);

        Player.Click(SCREEN + "/ScrollView/Content/Grid/Item1");
        Player.Frames(2);
        Player.Click(SCREEN + "/HeroBuffAlert/ActivateBtn");
        Request("36-5");
        Assert.True(Player.RunUntil(() => Player.Find("Popups/LabelAlert") != null));
        Assert.Equal("材料不足", Text("Popups/LabelAlert/Label"));
        // After a refusal the count stays at 1/3.
        Assert.Equal("1/3", Text(SCREEN + "/Buff/ValNum"));
    }
}
