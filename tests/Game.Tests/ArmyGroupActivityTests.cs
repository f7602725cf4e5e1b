/*
 * Covers the guild activity hall, opened from the fourth building row's button. The constructor
 * sets ArmyGroupModel.ShowType to 1 and ext_icon[17] on the user, and replies to request 21 with
 * two orb counts. The tests check the orb list and its refresh, then the two activity entries. One
 * entry asks the server through request 30 before opening its module; the other opens its module
 * directly.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The activity hall: the guild's dragon-orb counts and the activity entries.
/// </summary>
public class ArmyGroupActivityTests : ArmyGroupTestBase
{
    private const string WIN = "ArmyActivityWin/Form/";

    public ArmyGroupActivityTests()
    {
        ArmyGroupModel.ShowType = 1;
        mUser.ext_icon[17] = 1;
        Reply(21, """{"actionResult": {"result": 1}, "dragonList": [{"id": 99913, "num": 3}, {"id": 99914, "num": 1}]}""");
    }

    [Fact]
    public void TheHallShowsTheOrbCountsAndEntersTheGrabOnlyWhenTheServerAllows()
    {
        // Request 30 first fails, so clicking the grab entry shows the message and keeps the hall
        // open. It is answered again below with a success.
        Reply(30, """{"actionResult": {"result": 0, "msg": "龙珠抢夺尚未开启"}}""");
        OpenGuild();
        Click("FamilyCanvas/BuildCanvas/ScrollView/ListContent/Item3/buildBtn");
        AwaitRequest(21);
        UntilText(WIN + "BomCanvas/ScrollView/ListContent/Item0/Name", "一星龙珠");
        Assert.Equal("X3", Text(WIN + "BomCanvas/ScrollView/ListContent/Item0/Num"));
        Assert.Equal("daoju_99914", Find(WIN + "BomCanvas/ScrollView/ListContent/Item1/Icon").GetComponents<UISprite>()[0].spriteName);
        Assert.Equal("LV.1", Text(WIN + "LvLabel"));
        Assert.Equal("[ffff00]总建设度:[-]5000\n[ffff00]升级所需:[-]MAX", Text(WIN + "InfoLabel"));
        Assert.True(Shown(WIN + "TopCanvas/ScrollView/ListContent/Item0/RedDot"));
        Assert.False(Shown(WIN + "TopCanvas/ScrollView/ListContent/Item1/RedDot"));

        // A refresh that returns one orb must shrink the list to a single row.
        Reply(21, """{"actionResult": {"result": 1}, "dragonList": [{"id": 99913, "num": 4}]}""");
        Click(WIN + "BomCanvas/Refresh/RefreshBtn");
        UntilText(WIN + "BomCanvas/ScrollView/ListContent/Item0/Num", "X4");
        Assert.Null(Player.Find(ROOT + WIN + "BomCanvas/ScrollView/ListContent/Item1"));

        Click(WIN + "TopCanvas/ScrollView/ListContent/Item0/ActivityIcon");
        // The grab request names the first orb's id as dragon_type.
        AwaitRequest(30, "\"dragon_type\":99913");
        Until(() => Player.Show().Contains("龙珠抢夺尚未开启"));
        Assert.True(Shown("ArmyActivityWin"));

        // After a success the hall gives way to Modules/GrabPearl and the guild module closes.
        Reply(30, """{"actionResult": {"result": 1}, "familyList": [], "hostile_list": [], "mine": {"user_id": 1001}}""");
        Click(WIN + "TopCanvas/ScrollView/ListContent/Item0/ActivityIcon");
        Until(() => Player.Find("Modules/GrabPearl") != null);
        Assert.Null(Player.Find("Modules/ArmyGroup"));
    }

    [Fact]
    public void TheDragonGodEntryOpensItsModuleAtOnce()
    {
        OpenGuild();
        Click("FamilyCanvas/BuildCanvas/ScrollView/ListContent/Item3/buildBtn");
        Until(() => Player.Find(ROOT + WIN + "TopCanvas/ScrollView/ListContent/Item1/ActivityIcon") != null);
        // The second entry opens its module without ever sending request 30.
        Click(WIN + "TopCanvas/ScrollView/ListContent/Item1/ActivityIcon");
        Player.Frames(2);
        Assert.NotNull(Player.Find("Modules/DragonBossBattle"));
        Assert.Equal(0, Count(30));
    }
}
