/*
 * Covers founding a guild from the guild list while the user has no guild, family_place 0. Request
 * 2's reply carries the gold and silver costs that the founding window shows, and request 5 is the
 * founding itself. The tests go through the empty-name alert and the confirmation text. They then
 * check what a success and a refusal each leave behind in the user, the windows and the requests
 * sent.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Founding a guild: the costs from the guild list, the empty-name check, the confirm and the request.
/// </summary>
public class ArmyGroupFoundingTests : ArmyGroupTestBase
{
    public ArmyGroupFoundingTests()
    {
        mUser.family_place = 0;
        Reply(2, """
            {"actionResult": {"result": 1}, "familyList": [], "spend": [{"type": "gold", "num": 500}, {"type": "silver", "num": 200000}]}
            """);
        Reply(5, """{"actionResult": {"result": 1}}""");
    }

    [Fact]
    public void FoundingWithSilverChecksTheNameConfirmsAndOpensTheNewGuild()
    {
        Open();
        // The founding window needs CreateSpend, loaded from request 2, before it can show the
        // costs.
        Until(() => ModelManager.GetModel<ArmyGroupModel>().CreateSpend != null);
        Click("ApplyCanvas/CreateBtn");
        Player.Frames(2);
        Assert.Equal("元宝创建", Text("CreateArmyGroupWin/gold/Label"));
        Assert.Equal("[ffff00]500[-]", Text("CreateArmyGroupWin/Spend0"));
        Assert.Equal("银币创建", Text("CreateArmyGroupWin/silver/Label"));
        Assert.Equal("coin_silver", Find("CreateArmyGroupWin/Icon1").GetComponents<UISprite>()[0].spriteName);

        // Without a name, an alert asks for one and nothing is sent.
        Click("CreateArmyGroupWin/silver");
        Assert.Equal("请先输入帮派名字", Player.Find("Popups/Alert/Message").GetComponents<UILabel>()[0].text);
        Player.Click("Popups/Alert/YesButton");

        Player.Type(ROOT + "CreateArmyGroupWin/input", "青龙帮");
        Click("CreateArmyGroupWin/silver");
        Assert.Equal("确实花费[ffff00]200000[-][ffffff]银币[-]创建青龙帮帮派吗？", Player.Find("Popups/Alert/Message").GetComponents<UILabel>()[0].text);
        // Declining the confirmation sends no request 5.
        Player.Click("Popups/Alert/NoButton");
        Player.Frames(5);
        Assert.Equal(0, Count(5));

        Click("CreateArmyGroupWin/gold");
        Player.Click("Popups/Alert/YesButton");
        // Founding with gold sends ctype 0. The guild data then loads, and the user gets
        // family_place 1 and the typed name.
        AwaitRequest(5, "\"ctype\":0");
        AwaitRequest(1);
        Until(() => Shown("FamilyCanvas/MemberCanvas"));
        Assert.Equal(1, mUser.family_place);
        Assert.Equal("青龙帮", mUser.family_name);
        Assert.False(Shown("ApplyCanvas"));
        Assert.False(Shown("CreateArmyGroupWin"));
    }

    [Fact]
    public void ARefusedFoundingShowsTheServerMessageAndKeepsTheList()
    {
        // After the refusal, family_place stays 0, the founding window stays open and no guild
        // data is requested.
        Reply(5, """{"actionResult": {"result": 0, "msg": "元宝不足"}}""");
        Open();
        Until(() => ModelManager.GetModel<ArmyGroupModel>().CreateSpend != null);
        Click("ApplyCanvas/CreateBtn");
        Player.Type(ROOT + "CreateArmyGroupWin/input", "青龙帮");
        Click("CreateArmyGroupWin/gold");
        Player.Click("Popups/Alert/YesButton");
        AwaitRequest(5);

        Until(() => Player.Find("Popups/Alert") != null);
        Assert.Equal("元宝不足", Player.Find("Popups/Alert/Message").GetComponents<UILabel>()[0].text);
        Assert.Equal(0, mUser.family_place);
        Assert.True(Shown("CreateArmyGroupWin"));
        Assert.Equal(0, Count(1));
    }
}
