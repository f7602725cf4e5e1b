/*
 * Checks how the roster from the base's cmd 6 reply and the log from cmd 7 are drawn. The row
 * whose user_id matches the player gets its own background, the remaining-contribution label and
 * the management button; the other rows get the plain background and the contact button. The
 * title, online state, power and totals come from family_place, onls, btscore and contribute.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// A member's roster with the player's own row, and the guild log.
/// </summary>
public class ArmyGroupMembersTests : ArmyGroupTestBase
{
    private const string LIST = "FamilyCanvas/MemberCanvas/ScrollView/ListContent/";

    [Fact]
    public void TheRosterShowsEachMemberAndMarksThePlayersOwnRow()
    {
        OpenGuild();
        AwaitRequest(6);
        UntilText(LIST + "Item1/LeftTopCanvas/Name", "叶良辰");

        // The own row is picked by user_id 1001 matching the player, and its first UISprite
        // switches to the self background.
        Assert.Equal("rankings_selfcellbg", Find(LIST + "Item0/Background").GetComponents<UISprite>()[0].spriteName);
        Assert.True(Shown(LIST + "Item0/LaveDedicationLabel"));
        // 300 is pcon from the base's cmd 1 familyData, not this row's contribute of 900.
        Assert.Equal("300", Text(LIST + "Item0/LaveDedicationLabel/LaveNum"));
        // family_place 1 maps to the leader title, 2 to deputy and 3 to member; onls 1 shows
        // online and 0 offline.
        Assert.Equal("帮主", Text(LIST + "Item0/ProfessionLabel"));
        Assert.Equal("在线", Text(LIST + "Item0/OnlineLabel"));

        Assert.Equal("rankings_cellbg", Find(LIST + "Item1/Background").GetComponents<UISprite>()[0].spriteName);
        Assert.Equal("找他", Text(LIST + "Item1/BlueButton/Label"));
        Assert.Equal("副帮主", Text(LIST + "Item1/ProfessionLabel"));
        Assert.Equal("离线", Text(LIST + "Item1/OnlineLabel"));
        Assert.Equal("Lv.35", Text(LIST + "Item1/LeftTopCanvas/LvLabel"));
        Assert.Equal("41000", Text(LIST + "Item1/CombatNum"));
        Assert.Equal("600", Text(LIST + "Item1/TotalDedicationLabel/ToralNum"));
        // build_str is shown exactly as sent.
        Assert.Equal("今日未建设", Text(LIST + "Item1/StatusLabel"));
        Assert.Equal("成员", Text(LIST + "Item2/ProfessionLabel"));
    }

    [Fact]
    public void TheLogTabShowsEachEntryWithItsLocalTime()
    {
        Reply(7, """
            {"actionResult": {"result": 1}, "historyList": [
              {"hero_id": 10002, "level": 35, "desc": "叶良辰加入了帮派", "mtime": 1700000000},
              {"hero_id": 10001, "level": 40, "desc": "龙傲天将神殿升到了2级", "mtime": 1700086400}]}
            """);
        OpenGuild();
        // Switching to the log tab requests cmd 7 and hides the member canvas.
        Click("FamilyCanvas/Tabs/LogCanvas");
        AwaitRequest(7);
        UntilText("FamilyCanvas/LogCanvas/ScrollView/ListContent/Item0/DescLabel", "叶良辰加入了帮派");

        Assert.False(Shown("FamilyCanvas/MemberCanvas"));
        // The log's level label has no Lv. prefix, unlike the roster.
        Assert.Equal("35", Text("FamilyCanvas/LogCanvas/ScrollView/ListContent/Item0/LvCanvas/Label"));
        // mtime is read as Unix seconds and shown in the machine's local zone, so the expected
        // text is built the same way. ToLocalTime treats this Unspecified DateTime as UTC.
        string time = new DateTime(1970, 1, 1).AddSeconds(1700086400).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
        Assert.Equal(time, Text("FamilyCanvas/LogCanvas/ScrollView/ListContent/Item1/TimeLabel"));
    }
}
