/*
 * Covers the guild's building list: the level-up button, the donation page from the hall, the
 * temple window and the shop. Each test writes only the replies it needs, opens the guild through
 * ArmyGroupTestBase and clicks one building row by index: 0 is the hall, 1 the temple and 2 the
 * shop. A second request 1 after an action shows that the guild data was reloaded.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The buildings tab: level-up, the daily donation, the temple with its reward tips, and the shop.
/// </summary>
public class ArmyGroupBuildingsTests : ArmyGroupTestBase
{
    private const string BUILDS = "FamilyCanvas/BuildCanvas/ScrollView/ListContent/";

    public ArmyGroupBuildingsTests()
    {
        ArmyGroupModel.ShowType = 1;
    }

    [Fact]
    public void ABuildingLevelsUpOnlyForLeadersWhenTheGuildHasBuiltEnough()
    {
        // Levelling up the hall sends its tid 200001. On success the guild data is fetched again.
        Reply(13, """{"actionResult": {"result": 1}}""");
        OpenGuild();
        UntilText(BUILDS + "Item0/buildName", "聚义厅");
        Assert.Equal("Lv.3", Text(BUILDS + "Item0/lvLabel"));
        // With the base user's family_place, only the hall offers a level-up; rows 2 and 3 hide
        // the button.
        Assert.True(Shown(BUILDS + "Item0/lvUpBtn"));
        Assert.False(Shown(BUILDS + "Item2/lvUpBtn"));
        Assert.False(Shown(BUILDS + "Item3/lvUpBtn"));

        Click(BUILDS + "Item0/lvUpBtn");
        AwaitRequest(13, "\"tid\":200001");
        Until(() => Count(1) == 2);
    }

    [Fact]
    public void AMemberSeesNoLevelUp()
    {
        // family_place 3 makes the user a member, so even the hall hides level-up.
        mUser.family_place = 3;
        OpenGuild();
        UntilText(BUILDS + "Item0/buildName", "聚义厅");
        Assert.False(Shown(BUILDS + "Item0/lvUpBtn"));
    }

    [Fact]
    public void TheHallOffersTheDailyDonations()
    {
        // There are two donation kinds: id 1 costs silver and id 3 costs gold. The info text
        // writes the silver cost plainly and the gold cost in yellow, and both give build_exp and
        // per_offer as the two gains.
        Reply(11, """
            {"actionResult": {"result": 1}, "buildList": [
              {"id": 1, "s_cost": 20000, "g_cost": 0, "build_exp": 10, "per_offer": 10},
              {"id": 3, "s_cost": 0, "g_cost": 100, "build_exp": 120, "per_offer": 100}]}
            """);
        Reply(12, """{"actionResult": {"result": 1}}""");
        OpenGuild();
        Click(BUILDS + "Item0/buildBtn");
        AwaitRequest(11);
        UntilText("DevoteCanvas/ScrollView/ListContent/Item0/titleLabel", "初级建设");
        Assert.Equal("消耗20000银币\n增加[00ff00]10点[-]帮派总建设\n增加[00ff00]10点[-]个人贡献", Text("DevoteCanvas/ScrollView/ListContent/Item0/infoLabel"));
        Assert.Equal("daoju_03", Find("DevoteCanvas/ScrollView/ListContent/Item0/icon").GetComponents<UISprite>()[0].spriteName);
        Assert.Equal("高级建设", Text("DevoteCanvas/ScrollView/ListContent/Item1/titleLabel"));
        Assert.Equal("消耗[ffff00]100元宝[-]\n增加[00ff00]120点[-]帮派总建设\n增加[00ff00]100点[-]个人贡献", Text("DevoteCanvas/ScrollView/ListContent/Item1/infoLabel"));

        // Donating the second kind sends its id 3 and reloads the guild data.
        Click("DevoteCanvas/ScrollView/ListContent/Item1/buildBtn");
        AwaitRequest(12, "\"id\":3");
        Until(() => Count(1) == 2);
    }

    [Fact]
    public void TheTempleShowsItsCostAndRewardTipsAndWorshipsOnce()
    {
        Reply(14, """{"actionResult": {"result": 1}}""");
        OpenGuild();
        Click(BUILDS + "Item1/buildBtn");
        UntilText("ArmyYasukuniWin/lvLabel", "Lv.1");
        Assert.Equal("[ffff00]总建设度:[-]5000\n\n[ffff00]升级所需:[-]2000", Text("ArmyYasukuniWin/buildingInfo"));
        Assert.Equal("[00FF06]消耗个人贡献：[-][00FF06]150[-]", Text("ArmyYasukuniWin/expendLabel"));
        Assert.False(Shown("ArmyYasukuniWin/rewardTipCanvas"));

        Click("ArmyYasukuniWin/rewardBtn");
        // The tips list starts with the initial reward and then one entry per level. Level 1's
        // grid holds two items.
        UntilText("ArmyYasukuniWin/rewardTipCanvas/ScrollView/ListContent/Item0/titleLabel", "初始奖励");
        Assert.Equal("1级奖励", Text("ArmyYasukuniWin/rewardTipCanvas/ScrollView/ListContent/Item1/titleLabel"));
        Assert.Equal(2, Find("ArmyYasukuniWin/rewardTipCanvas/ScrollView/ListContent/Item1/itemGrid").transform.childCount);
        Click("ArmyYasukuniWin/rewardTipCanvas/CloseBtn");
        Assert.False(Shown("ArmyYasukuniWin/rewardTipCanvas"));

        // Worshipping sends the temple level. The button then disables and the model's temple
        // becomes 1, so a second click within ten frames sends nothing more.
        Click("ArmyYasukuniWin/yasukuniBtn");
        AwaitRequest(14, "\"lv\":1");
        Until(() => !Find("ArmyYasukuniWin/yasukuniBtn").GetComponents<UIButton>()[0].isEnabled);
        Assert.Equal(1, ModelManager.GetModel<ArmyGroupModel>().MyFamilyData.temple);
        Click("ArmyYasukuniWin/yasukuniBtn");
        Player.Frames(10);
        Assert.Equal(1, Count(14));
    }

    [Fact]
    public void TheShopShowsBothStocksAndBuys()
    {
        // The family stock has a limit of 3. Common item 30002 has a limit of 5 with 2 bought, so
        // 3 remain. Item 30003 needs shop level 3 while the shop is at 2, so its button is
        // disabled and shows the needed level.
        Reply(15, """
            {"actionResult": {"result": 1},
             "familyShop": [{"id": 30001, "num": 1, "price": 50, "limit": 3}],
             "commonShop": [{"id": 30002, "num": 2, "price": 20, "limit": 5, "buy_num": 2, "can_buy": 1, "need_level": 1, "now_level": 2},
                            {"id": 30003, "num": 1, "price": 80, "limit": 5, "buy_num": 0, "can_buy": 0, "need_level": 3, "now_level": 2}]}
            """);
        Reply(16, """{"actionResult": {"result": 1}}""");
        Reply(17, """{"actionResult": {"result": 1}}""");
        OpenGuild();
        Click(BUILDS + "Item2/buildBtn");
        AwaitRequest(15);
        UntilText("ShopCanvas/FamilyShop/ListContent/Item0/dedicationLabel", "消耗贡献:50");
        Assert.Equal("帮派今日还剩3件", Text("ShopCanvas/FamilyShop/ListContent/Item0/surplusLabel"));
        Assert.Equal("[ffff00]贡献[-]:20", Text("ShopCanvas/CommonShop/ListContent/Item0/dedicationLabel"));
        Assert.Equal("你今日还可以换3次", Text("ShopCanvas/CommonShop/ListContent/Item0/surplusLabel"));
        Assert.Equal("帮派商店3级开放", Text("ShopCanvas/CommonShop/ListContent/Item1/surplusLabel"));
        Assert.False(Find("ShopCanvas/CommonShop/ListContent/Item1/exchangeBtn").GetComponents<UIButton>()[0].isEnabled);

        // The two exchanges use separate requests (16 for family, 17 for common), and each reloads
        // the shop, making three 15 requests in all. The disabled third button adds neither
        // request.
        Click("ShopCanvas/FamilyShop/ListContent/Item0/exchangeBtn");
        AwaitRequest(16, "\"item_id\":30001");
        Click("ShopCanvas/CommonShop/ListContent/Item0/exchangeBtn");
        AwaitRequest(17, "\"nlevel\":1");
        Click("ShopCanvas/CommonShop/ListContent/Item1/exchangeBtn");
        Until(() => Count(15) == 3);
        Assert.Equal(1, Count(17));
    }
}
