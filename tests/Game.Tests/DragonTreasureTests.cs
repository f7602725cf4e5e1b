using UnityEngine;
using Xunit;

/// <summary>
/// J15: the treasure slot renderer (DragonTreasureController), as the rows of the smelt picker's
/// treasures: it hosts the bag's treasure row without its silver coin and hands its clicks on.
/// </summary>
public class DragonTreasureTests : IDisposable
{
    private readonly EquipmentStandIn mStandIn = new EquipmentStandIn();

    public void Dispose()
    {
        mStandIn.Dispose();
    }

    [Fact]
    public void TreasureRowsShowTheTreasureAndTheirClicksChooseIt()
    {
        XmlModel.Parse("XmlItemTreasure", "<XmlItemTreasure>" +
            "<item id=\"401\" name=\"玉玺\" quality=\"5\" can_smelt=\"1\" head_icon=\"treasure_401\"/>" +
            "<item id=\"402\" name=\"兵符\" quality=\"5\" can_smelt=\"1\" head_icon=\"treasure_402\"/>" +
            "<item id=\"403\" name=\"铜镜\" quality=\"5\" can_smelt=\"0\"/>" +
            "</XmlItemTreasure>");
        mStandIn.Enter(new ASObject
        {
            { "hero_id", 101 },
            { "treasureList", new object[]
                {
                    new ASObject { { "etid", 21 }, { "item_id", 401 }, { "level", 3 } },
                    new ASObject { { "etid", 22 }, { "item_id", 402 }, { "level", 1 }, { "refine", 1 } },
                    new ASObject { { "etid", 23 }, { "item_id", 402 }, { "level", 7 } },
                    new ASObject { { "etid", 24 }, { "item_id", 403 } },
                    new ASObject { { "etid", 25 }, { "item_id", 401 }, { "hpos", 1 } },
                }
            },
        });
        ModuleManager.Show("DragonSmelt");
        Player.Frames(2);
        Player.Click("Modules/DragonSmelt/Bottom/BtnTreasure");
        Player.Click("Modules/DragonSmelt/Materials/Material1");
        Player.Frames(3);

        string row = "Popups/DragonSelect/ScrollView/ListContent/Item1/BagTreasureSellRenderer(Clone)";
        Assert.Equal("兵符", EquipmentStandIn.Label(row + "/Name"));
        Assert.Equal("Lv.7", EquipmentStandIn.Label(row + "/Level"));
        Assert.Equal("treasure_402", EquipmentStandIn.Sprite(row + "/Icon"));
        Assert.False(EquipmentStandIn.Shown(row + "/SilverCoin"));
        Assert.Null(Player.Find("Popups/DragonSelect/ScrollView/ListContent/Item2"));
        Assert.Equal("已选择(2/5)：玉玺,兵符", EquipmentStandIn.Label("Popups/DragonSelect/Selected"));

        Player.Click(row);
        Assert.Equal("已选择(1/5)：玉玺", EquipmentStandIn.Label("Popups/DragonSelect/Selected"));
        Player.Click("Popups/DragonSelect/OkButton");
        Player.Frames(1);
        Assert.Equal("玉玺", EquipmentStandIn.Label("Modules/DragonSmelt/Materials/Material1/Name"));
        Assert.False(EquipmentStandIn.Shown("Modules/DragonSmelt/Materials/Material2/Name"));
    }
}
