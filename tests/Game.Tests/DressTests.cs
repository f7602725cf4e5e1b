using UnityEngine;
using Xunit;

/// <summary>
/// J16: the worn costume, the spare list, putting a costume on and taking it off (DressModel, dest 3).
/// </summary>
public class DressTests : IDisposable
{
    private readonly EquipmentStandIn mStandIn = new EquipmentStandIn();

    public DressTests()
    {
        XmlModel.Parse("XmlHero", "<XmlHero><item id=\"101\" name=\"青龙剑客\" gender=\"1\" body_img=\"hero_101\"/></XmlHero>");
        XmlModel.Parse("XmlDress", "<XmlDress>" +
            "<item id=\"201\" name=\"青衫\" head_icon=\"dress_201\" body_img_changem=\"body_201m\" body_img_change=\"body_201\" quality=\"4\" qualifications=\"12\" base_physical=\"10\" base_strength=\"20\" base_magic=\"30\" base_attack=\"120\" base_physical_defend=\"40\" base_hp=\"800\" base_magic_defend=\"50\"/>" +
            "<item id=\"202\" name=\"龙袍\" head_icon=\"dress_202\" body_img_changem=\"body_202m\" body_img_change=\"body_202\" quality=\"5\" qualifications=\"15\" base_attack=\"300\" base_hp=\"2000\"/>" +
            "<item id=\"203\" name=\"布衣\" head_icon=\"dress_203\" quality=\"3\" qualifications=\"8\" base_hp=\"100\"/>" +
            "</XmlDress>");
        mStandIn.Enter(new ASObject
        {
            { "hero_id", 101 },
            { "dressList", new object[]
                {
                    new ASObject { { "etid", 1 }, { "item_id", 201 }, { "is_on", 1 } },
                    new ASObject { { "etid", 3 }, { "item_id", 203 }, { "is_on", 0 } },
                    new ASObject { { "etid", 2 }, { "item_id", 202 }, { "is_on", 0 } },
                }
            },
        });
    }

    public void Dispose()
    {
        mStandIn.Dispose();
    }

    [Fact]
    public void TheWornCostumeTheSpareListWearingAndRemoving()
    {
        mStandIn.Reply(3, 11, "{\"actionResult\": {\"result\": 1}, \"dressList\": [{\"etid\": 1, \"item_id\": 201, \"is_on\": 0}]}");
        mStandIn.Reply(3, 10, "{\"actionResult\": {\"result\": 1}, \"dressList\": [{\"etid\": 2, \"item_id\": 202, \"is_on\": 1}]}");
        ModuleManager.Show("Dress");
        Player.Frames(2);

        Assert.Equal("dress_201", EquipmentStandIn.Sprite("Modules/Dress/DressForm/Center/DressItem/Icon"));
        Assert.Equal("frame_color_4", EquipmentStandIn.Sprite("Modules/Dress/DressForm/Center/DressItem/Color"));
        Assert.Equal("生命  [00ff00]+800[-]\n法防  [00ff00]+50[-]", EquipmentStandIn.Label("Modules/Dress/DressForm/Bottom/Attribute/Attribute3"));

        // The worn costume's popup: remove it.
        Player.Click("Modules/Dress/DressForm/Center/DressItem");
        Assert.Equal("青衫", EquipmentStandIn.Label("Popups/DressPopup/Name"));
        Player.Click("Popups/DressPopup/SetdownButton");
        Assert.Contains("\"etid\":1", mStandIn.Request(3, 11));
        Assert.True(Player.RunUntil(() => !EquipmentStandIn.Shown("Modules/Dress/DressForm/Center/DressItem/Icon")));
        Assert.Equal("攻击  [00ff00]+0[-]\n物防  [00ff00]+0[-]", EquipmentStandIn.Label("Modules/Dress/DressForm/Bottom/Attribute/Attribute2"));

        // Nothing worn: the slot opens the spare list, best quality first.
        Player.Click("Modules/Dress/DressForm/Center/DressItem");
        Player.Frames(2);
        Assert.True(EquipmentStandIn.Shown("Modules/Dress/DressList"));
        Assert.False(EquipmentStandIn.Shown("Modules/Dress/DressForm"));
        Assert.Equal("龙袍", EquipmentStandIn.Label("Modules/Dress/DressList/ScrollPanel/ListContent/Item0/Name"));
        Assert.Equal("攻击+300 生命+2000", EquipmentStandIn.Label("Modules/Dress/DressList/ScrollPanel/ListContent/Item0/Attribute/Label"));
        Assert.Equal("青衫", EquipmentStandIn.Label("Modules/Dress/DressList/ScrollPanel/ListContent/Item1/Name"));
        Assert.Equal("布衣", EquipmentStandIn.Label("Modules/Dress/DressList/ScrollPanel/ListContent/Item2/Name"));

        // Wearing one goes back to the form, which shows it.
        Player.Click("Modules/Dress/DressList/ScrollPanel/ListContent/Item0/Setup");
        Assert.Contains("\"etid\":2", mStandIn.Request(3, 10));
        Assert.True(Player.RunUntil(() => EquipmentStandIn.Shown("Modules/Dress/DressForm")));
        Assert.False(EquipmentStandIn.Shown("Modules/Dress/DressList"));
        Assert.Equal("dress_202", EquipmentStandIn.Sprite("Modules/Dress/DressForm/Center/DressItem/Icon"));
        Assert.Equal("生命  [00ff00]+2000[-]\n法防  [00ff00]+0[-]", EquipmentStandIn.Label("Modules/Dress/DressForm/Bottom/Attribute/Attribute3"));
    }

    [Fact]
    public void AFailedWearKeepsTheListAndTellsWhy()
    {
        mStandIn.Reply(3, 10, "{\"actionResult\": {\"result\": 0, \"msg\": \"装束不存在\"}}");
        ModuleManager.Show("Dress");
        Player.Frames(2);
        Player.Click("Modules/Dress/DressForm/Center/DressItem");
        Player.Click("Popups/DressPopup/ReplaceButton");
        Player.Frames(2);
        Assert.True(EquipmentStandIn.Shown("Modules/Dress/DressList"));

        Player.Click("Modules/Dress/DressList/ScrollPanel/ListContent/Item0/Setup");
        Assert.True(Player.RunUntil(() => EquipmentStandIn.Label("Popups/Alert/Message") == "装束不存在"));
        Assert.True(EquipmentStandIn.Shown("Modules/Dress/DressList"));
        Assert.Equal("dress_201", EquipmentStandIn.Sprite("Modules/Dress/DressForm/Center/DressItem/Icon"));
    }
}
