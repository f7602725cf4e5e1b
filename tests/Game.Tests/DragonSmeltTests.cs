using UnityEngine;
using Xunit;

/// <summary>
/// J14: the smelt screen: tabs filling the slots, the picker, smelting with the quality-5 confirmation,
/// the help panel and the shop (DragonModel, 3/30).
/// </summary>
public class DragonSmeltTests : IDisposable
{
    private readonly EquipmentStandIn mStandIn = new EquipmentStandIn();

    public DragonSmeltTests()
    {
        XmlModel.Parse("XmlHero", "<XmlHero>" +
            "<item id=\"101\" name=\"青龙剑客\" quality=\"5\" decompose_able=\"1\" qualifications=\"18\"/>" +
            "<item id=\"102\" name=\"赵云\" quality=\"5\" decompose_able=\"1\" qualifications=\"15\" head_icon=\"hero_102\"/>" +
            "<item id=\"103\" name=\"马超\" quality=\"4\" decompose_able=\"1\" qualifications=\"12\" head_icon=\"hero_103\"/>" +
            "<item id=\"104\" name=\"廖化\" quality=\"3\" decompose_able=\"1\" qualifications=\"9\"/>" +
            "<item id=\"105\" name=\"黄忠\" quality=\"4\" decompose_able=\"0\" qualifications=\"13\"/>" +
            "</XmlHero>");
        XmlModel.Parse("XmlItemArm", "<XmlItemArm>" +
            "<item id=\"301\" name=\"铁剑\" quality=\"3\" decompose_able=\"1\" head_icon=\"arm_301\"/>" +
            "<item id=\"302\" name=\"玄铁甲\" quality=\"4\" decompose_able=\"1\" head_icon=\"arm_302\"/>" +
            "</XmlItemArm>");
        XmlModel.Parse("XmlItemTreasure", "<XmlItemTreasure>" +
            "<item id=\"401\" name=\"玉玺\" quality=\"4\" can_smelt=\"1\"/>" +
            "</XmlItemTreasure>");
        mStandIn.Enter(new ASObject
        {
            { "hero_id", 101 },
            { "equipList", new object[]
                {
                    new ASObject { { "etid", 11 }, { "item_id", 302 }, { "hpos", 0 } },
                    new ASObject { { "etid", 12 }, { "item_id", 301 }, { "hpos", 0 } },
                    new ASObject { { "etid", 13 }, { "item_id", 301 }, { "hpos", 2 } },
                }
            },
            { "treasureList", new object[] { new ASObject { { "etid", 21 }, { "item_id", 401 } } } },
            { "heroes", new object[]
                {
                    new ASObject { { "htid", 1 }, { "hero_id", 101 }, { "is_on", 1 } },
                    new ASObject { { "htid", 2 }, { "hero_id", 102 }, { "is_on", 0 } },
                    new ASObject { { "htid", 3 }, { "hero_id", 103 }, { "is_on", 0 } },
                    new ASObject { { "htid", 4 }, { "hero_id", 104 }, { "is_on", 0 } },
                    new ASObject { { "htid", 5 }, { "hero_id", 105 }, { "is_on", 0 } },
                    new ASObject { { "htid", 6 }, { "hero_id", 103 }, { "is_on", 0 }, { "relive_level", 1 } },
                }
            },
        });
        mStandIn.Reply(3, 30, "{\"actionResult\": {\"result\": 1}, \"rewards\": [{\"ctype\": \"silver\", \"num\": 5000}]}");
        ModuleManager.Show("DragonSmelt");
        Player.Frames(2);
    }

    public void Dispose()
    {
        mStandIn.Dispose();
    }

    private static string Slot(int i)
    {
        return EquipmentStandIn.Shown("Modules/DragonSmelt/Materials/Material" + i + "/Name") ? EquipmentStandIn.Label("Modules/DragonSmelt/Materials/Material" + i + "/Name") : "+";
    }

    private static bool SmeltEnabled()
    {
        return Player.Find("Modules/DragonSmelt/Materials/BtnSmelt").GetComponent<UIButton>().isEnabled;
    }

    [Fact]
    public void ChoosingHeroesConfirmingTheFiveStarOneAndSmelting()
    {
        Assert.False(SmeltEnabled());

        // The hero tab fills the slots with the backup heroes that can be smelted, weakest first.
        Player.Click("Modules/DragonSmelt/Bottom/BtnHero");
        Assert.Equal(new[] { "马超", "赵云", "+", "+", "+" }, Enumerable.Range(1, 5).Select(Slot));
        Assert.True(SmeltEnabled());

        // A slot opens the picker with the choice; taking 马超 out leaves 赵云.
        Player.Click("Modules/DragonSmelt/Materials/Material3");
        Player.Frames(2);
        Assert.Equal("已选择(2/5)：马超,赵云", EquipmentStandIn.Label("Popups/DragonSelect/Selected"));
        Assert.Equal("马超", EquipmentStandIn.Label("Popups/DragonSelect/ScrollView/ListContent/Item0/Name"));
        Player.Click("Popups/DragonSelect/ScrollView/ListContent/Item0");
        Assert.Equal("已选择(1/5)：赵云", EquipmentStandIn.Label("Popups/DragonSelect/Selected"));
        Player.Click("Popups/DragonSelect/OkButton");
        Player.Frames(1);
        Assert.Null(Player.Find("Popups/DragonSelect"));
        Assert.Equal(new[] { "赵云", "+", "+", "+", "+" }, Enumerable.Range(1, 5).Select(Slot));

        // A five-star hero is smelted only after the confirmation.
        Player.Click("Modules/DragonSmelt/Materials/BtnSmelt");
        Assert.Equal("你要熔炼的是[ff9600]5星[-]英雄\n[ff9600][赵云][-],\n多余的英雄可用于同名英雄的进阶，确定要熔炼吗?", EquipmentStandIn.Label("Popups/Alert/Message"));
        Assert.DoesNotContain(mStandIn.Server.Log, entry => entry.StartsWith("3-30 "));
        Player.Click("Popups/Alert/YesButton");
        Assert.Equal("3-30 {\"type\":1,\"smelt_list\":\"2,\"}", mStandIn.Request(3, 30));
        Assert.True(Player.RunUntil(() => Player.Find("Popups/RewardPopup") != null));
        Assert.Equal(new[] { "+", "+", "+", "+", "+" }, Enumerable.Range(1, 5).Select(Slot));
        Assert.False(SmeltEnabled());
        Assert.DoesNotContain(ModelManager.GetModel<GlobalModel>().Heroes, hero => hero.htid == 2);
    }

    [Fact]
    public void EquipmentBelowFiveStarsIsSmeltedAtOnce()
    {
        Player.Click("Modules/DragonSmelt/Bottom/BtnEquip");
        Assert.Equal(new[] { "铁剑", "玄铁甲", "+", "+", "+" }, Enumerable.Range(1, 5).Select(Slot));

        Player.Click("Modules/DragonSmelt/Materials/BtnSmelt");
        Assert.Equal("3-30 {\"type\":2,\"smelt_list\":\"12,11,\"}", mStandIn.Request(3, 30));
        Assert.Null(Player.Find("Popups/Alert"));
    }

    [Fact]
    public void NoTreasureToSmeltIsTold()
    {
        Player.Click("Modules/DragonSmelt/Bottom/BtnTreasure");
        Assert.Equal("目前没有符合熔炼条件的宝物", EquipmentStandIn.Label("Popups/LabelAlert/Label"));
        Assert.False(SmeltEnabled());
    }

    [Fact]
    public void TheHelpPanelAndTheShop()
    {
        Assert.False(EquipmentStandIn.Shown("Modules/DragonSmelt/Explain"));
        Player.Click("Modules/DragonSmelt/Border/BtnExplain");
        Player.Frames(1);
        Assert.StartsWith("1.点击“+”进入选择英雄与装备界面", EquipmentStandIn.Label("Modules/DragonSmelt/Explain/Desc/LabelDesc"));
        Assert.EndsWith("\n5.物品熔炼后，该物品将消失。", EquipmentStandIn.Label("Modules/DragonSmelt/Explain/Desc/LabelDesc"));
        Player.Click("Modules/DragonSmelt/Explain/BtnClose");
        Assert.False(EquipmentStandIn.Shown("Modules/DragonSmelt/Explain"));

        Player.Click("Modules/DragonSmelt/Border/BtnShop");
        Player.Frames(1);
        Assert.NotNull(Player.Find("Modules/SecretStore"));
        Assert.Null(Player.Find("Modules/DragonSmelt"));
    }
}
