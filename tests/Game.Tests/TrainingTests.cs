/*
 * Tests the training hub against an EquipmentStandIn created fresh for each test and disposed in
 * Dispose. The player is level 25, has badge flags at ext_icon 7, 8 and 16, and has an
 * open-condition table with no DaoHeng row. The first test clicks cells whose condition is met and
 * expects the hub to close and the cell's module to open. The second clicks Ghost, which needs
 * level 30, and expects an alert while the hub stays open.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// J17: the training hub (TrainingController): its cells and their badges, and opening each training
/// (a module named by the cell's key) when the player's level reaches its open condition.
/// </summary>
public class TrainingTests : IDisposable
{
    private static readonly string[] KEYS = { "Fate", "Ghost", "DaoHeng", "Fighting", "HellBattle" };
    private const string LIST = "Modules/Training/scrollView/ListContent/";

    private readonly EquipmentStandIn mStandIn = new EquipmentStandIn();

    public TrainingTests()
    {
        // The levels are chosen around the player's 25: Fate (20) is below it, Fighting and
        // HellBattle (25) equal it, and Ghost (30) is above it.
        XmlModel.Parse("XmlOpenConditions", "<XmlOpenConditions>" +
            "<item id=\"Fate\" open_point=\"20\" point_out=\"20级开放夺宝\"/>" +
            "<item id=\"Ghost\" open_point=\"30\" point_out=\"30级开放魔域\"/>" +
            "<item id=\"Fighting\" open_point=\"25\" point_out=\"25级开放\"/>" +
            "<item id=\"HellBattle\" open_point=\"25\" point_out=\"25级开放天魔战\"/>" +
            "</XmlOpenConditions>");
        // The test asserts that Fate clears ext_icon[7] and that the Fate-to-HellBattle loop
        // clears ext_icon[16]; the Ghost test asserts that ext_icon[8] stays 1.
        int[] icons = new int[20];
        icons[7] = 1;
        icons[8] = 1;
        icons[16] = 1;
        mStandIn.Enter(new ASObject { { "hero_id", 101 }, { "level", 25 }, { "ext_icon", icons.Cast<object>().ToArray() } });
    }

    public void Dispose()
    {
        mStandIn.Dispose();
    }

    private static void OpenTraining()
    {
        ModuleManager.Show("Training");
        Player.Frames(3);
    }

    [Fact]
    public void TheCellsTheirBadgesAndOpeningEachTraining()
    {
        // Raising the city's Training flag first lets the next assertion check that opening the
        // hub clears it.
        ModelManager.GetModel<CityModel>().UpdateFlag("Training", true);
        OpenTraining();
        Assert.False(NavigationHelper.HasFlag("Training"));
        Assert.Equal(new[] { "fateItem", "ghostItem", "daoHengItem", "fightItem", "hellBattleItem" },
            Enumerable.Range(0, 5).Select(i => EquipmentStandIn.Sprite(LIST + "Item" + i + "/backGround")));
        Assert.Equal(new[] { true, true, false, true, false },
            Enumerable.Range(0, 5).Select(i => EquipmentStandIn.Shown(LIST + "Item" + i + "/numberFlag")));

        // The Fate cell clears its badge flag and opens its module.
        Player.Click(LIST + "Item0");
        Assert.Equal(0, GlobalModel.GetUser().ext_icon[7]);
        Assert.NotNull(Player.Find("Modules/Fate"));
        Assert.Null(Player.Find("Modules/Training"));

        // A missing condition (DaoHeng) or a level equal to it (Fighting, HellBattle) opens too.
        foreach (int i in new[] { 2, 3, 4 })
        {
            // The hub is shown again on each pass, because clicking a cell closes it.
            OpenTraining();
            Player.Click(LIST + "Item" + i);
            Player.Frames(1);
            Assert.NotNull(Player.Find("Modules/" + KEYS[i]));
        }
        Assert.Equal(0, GlobalModel.GetUser().ext_icon[16]);
    }

    [Fact]
    public void ATrainingAboveThePlayersLevelTellsItsCondition()
    {
        OpenTraining();
        Player.Click(LIST + "Item1");
        Assert.Equal("30级开放魔域", EquipmentStandIn.Label("Popups/LabelAlert/Label"));
        Assert.NotNull(Player.Find("Modules/Training"));
        Assert.Null(Player.Find("Modules/Ghost"));
        Assert.False(EquipmentStandIn.Shown(LIST + "Item1/numberFlag"));
        Assert.Equal(1, GlobalModel.GetUser().ext_icon[8]);
    }
}
