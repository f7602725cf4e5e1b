/*
 * Covers the guild dungeon screens, reached from the first building row. The constructor parses
 * XML tables for a build type, four dungeons and heroes. It also writes replies for guild data
 * (1), the dungeon list (23), the teams (24), joining (25), fighting (26), the standings (27) and
 * a replay (33). OpenDungeons opens the guild, clicks the dungeon building and waits for the first
 * name. Each test then walks from the list to a dungeon's explanation, its teams or its standings.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The guild dungeons: their list with locked and open states, the explanation with the troops' heroes,
/// the teams (joining one, the leader's fight) and the battle standings with a fight's replay.
/// </summary>
public class ArmyGroupDungeonTests : ArmyGroupTestBase
{
    private const string COPIES = "CopyCanvas/ScrollView/ListContent/";
    private const string BIG = "CopyTeamCanvas/BigTeam/ListContent/";
    private const string SMALL = "CopyTeamCanvas/SmallTeam/ListContent/";
    private const string STANDINGS = "StandingsCanvas/ScrollView/ListContent/";

    public ArmyGroupDungeonTests()
    {
        ArmyGroupModel.ShowType = 1;
        XmlModel.Parse("XmlBpBexp", "<XmlBpBexp><item id=\"200003\" name=\"帮派副本\"/></XmlBpBexp>");
        // Each dungeon points to the next with next_bpdungeon and needs open_bpdungeon_lv.
        // army_show lists the hero ids of its troops, one troop each.
        XmlModel.Parse("XmlBpDungeon", """
            <XmlBpDungeon>
              <item id="300001" name="黑风寨" cover_image="bp_1" army_show="201,202" next_bpdungeon="300002" open_bpdungeon_lv="1"/>
              <item id="300002" name="白骨洞" cover_image="bp_2" army_show="201,202,203" next_bpdungeon="300003" open_bpdungeon_lv="2"/>
              <item id="300003" name="火焰山" cover_image="bp_3" army_show="203" next_bpdungeon="300004" open_bpdungeon_lv="2"/>
              <item id="300004" name="牛魔洞" cover_image="bp_4" army_show="203" next_bpdungeon="300005" open_bpdungeon_lv="3"/>
            </XmlBpDungeon>
            """);
        XmlModel.Parse("XmlHero", """
            <XmlHero>
              <item id="10001" name="青龙剑客" quality="3" head_icon="head_10001"/>
              <item id="201" name="山寨喽啰" quality="1" head_icon="head_201"/>
              <item id="202" name="山寨头目" quality="2" head_icon="head_202"/>
              <item id="203" name="白骨精" quality="4" head_icon="head_203"/>
            </XmlHero>
            """);
        // teachInfo sets build 200003 to level 2. That is the guild dungeon level the list
        // compares with open_bpdungeon_lv.
        Reply(1, """
            {"actionResult": {"result": 1}, "familyData": {"familyInfo": {"allscore": 5000}, "pcon": 300, "temple": 0,
             "teachInfo": [{"tid": 200003, "lv": 2, "max": 5000, "cur": 2000}]}}
            """);
        // In the list, status 2 shows as cleared, 1 as open and 0 as locked. num is the current
        // team count.
        Reply(23, """
            {"actionResult": {"result": 1}, "copyList": [
              {"fuid": 300001, "num": 2, "status": 2}, {"fuid": 300002, "num": 1, "status": 1},
              {"fuid": 300003, "num": 0, "status": 0}, {"fuid": 300004, "num": 0, "status": 0}]}
            """);
        // Small team 0 has pri 1 and userid 1001, the default user, so that user leads it. Team 1
        // has pri 0 and shows only its battle number.
        Reply(24, """
            {"actionResult": {"result": 1},
             "bigTeamList": [{"team_id": 5, "teamname": "叶良辰", "hero_id": 10002, "level": 35, "cur_num": 1, "max_num": 5}],
             "smallTeamList": [{"pri": 1, "userid": 1001, "nickname": "龙傲天", "hero_id": 10001, "level": 40, "cur_num": 2, "max_num": 5, "battle_num": 52000},
                               {"pri": 0, "userid": 1003, "nickname": "赵日天", "hero_id": 10003, "level": 20, "cur_num": 2, "max_num": 5, "battle_num": 9000}]}
            """);
        Reply(25, """{"actionResult": {"result": 1}}""");
        Reply(26, """{"actionResult": {"result": 1}}""");
        // The first fight is won by side 1 and the second by side 2. The standings show these as
        // win and lose.
        Reply(27, """
            {"actionResult": {"result": 1}, "fightList": [
              {"index": 1, "userinfo": [{"heroid": 10001, "nickName": "龙傲天"}, {"heroid": 201, "nickName": "山寨喽啰"}], "winSide": 1, "battleKey": "k-1"},
              {"index": 2, "userinfo": [{"heroid": 10001, "nickName": "龙傲天"}, {"heroid": 203, "nickName": "白骨精"}], "winSide": 2, "battleKey": "k-2"}]}
            """);
        Reply(33, """{"actionResult": {"result": 1}}""");
    }

    private void OpenDungeons()
    {
        OpenGuild();
        Click("FamilyCanvas/BuildCanvas/ScrollView/ListContent/Item0/buildBtn");
        AwaitRequest(23);
        UntilText(COPIES + "Item0/CopyName", "黑风寨");
    }

    [Fact]
    public void TheDungeonListShowsClearedOpenAndLockedDungeons()
    {
        OpenDungeons();
        Assert.Equal("已通关", Text(COPIES + "Item0/ClearanceLabel"));
        Assert.Equal("[00ff00]当前队伍:[-]  2", Text(COPIES + "Item0/CurrentTeamLabel"));
        Assert.Equal("", Text(COPIES + "Item1/ClearanceLabel"));
        Assert.Equal("", Text(COPIES + "Item1/ConditionLabel"));
        // An open dungeon shows its cover in white and a locked one in (0, 1, 1). Row 3 is locked
        // both by its predecessor and by level 3 against level 2, and it names the level.
        Assert.Equal(Color.white, Find(COPIES + "Item1/CopyImage").GetComponents<UITexture>()[0].color);
        Assert.Equal("bp_2", Find(COPIES + "Item1/CopyImage").GetComponents<UITexture>()[0].mainTexture.name);
        Assert.Equal("开启条件：通关白骨洞", Text(COPIES + "Item2/ConditionLabel"));
        Assert.Equal(new Color(0, 1, 1), Find(COPIES + "Item2/CopyImage").GetComponents<UITexture>()[0].color);
        Assert.Equal("开启条件：帮派副本等级达到3", Text(COPIES + "Item3/ConditionLabel"));

        // A locked dungeon only repeats its condition. An open one asks for its teams with its
        // fuid.
        Click(COPIES + "Item3");
        Until(() => Player.Show().Contains("开启条件：帮派副本等级达到3"));
        Assert.Equal(0, Count(24));
        Click(COPIES + "Item1");
        AwaitRequest(24, "\"fuid\":300002");
    }

    [Fact]
    public void TheRewardButtonExplainsTheDungeonWithItsTroopsHeroes()
    {
        OpenDungeons();
        Click(COPIES + "Item1/RewardBtn");
        // 300002's army_show lists three heroes, so three troop rows are built in order. Each row
        // has the hero's head icon and a frame by quality, which is 4 for hero 203.
        Until(() => Find("ArmyCopyExplainWin/ScrollView/UIGrid").transform.childCount == 3);
        Transform grid = Find("ArmyCopyExplainWin/ScrollView/UIGrid").transform;
        Assert.Equal("部队1", grid.GetChild(0).Find("Number").GetComponent<UILabel>().text);
        Assert.Equal("山寨喽啰", grid.GetChild(0).Find("Name").GetComponent<UILabel>().text);
        Assert.Equal("部队3", grid.GetChild(2).Find("Number").GetComponent<UILabel>().text);
        Assert.Equal("head_203", grid.GetChild(2).Find("Icon").GetComponent<UISprite>().spriteName);
        Assert.Equal("frame_color_4", grid.GetChild(2).Find("Color").GetComponent<UISprite>().spriteName);
        // The explanation opens over the list without closing it.
        Assert.True(Shown(COPIES + "Item1"));

        Click("ArmyCopyExplainWin/CloseBtn");
        Assert.False(Shown("ArmyCopyExplainWin"));
    }

    [Fact]
    public void TheTeamsShowAndJoiningAsksForThemAgain()
    {
        OpenDungeons();
        Click(COPIES + "Item1");
        UntilText(BIG + "Item0/Title/Label", "叶良辰的队伍");
        Assert.Equal("[42FF00]人数:1/5[-]", Text(BIG + "Item0/NumLabel"));
        Assert.Equal("龙傲天  [00da00]人数:2/5", Text(SMALL + "Item0/Title/Label"));
        Assert.Equal("开战", Text(SMALL + "Item0/FightBtn/Label"));
        // The default user leads small team 0, so its button reads fight and is enabled.
        Assert.True(Find(SMALL + "Item0/FightBtn").GetComponents<UIButton>()[0].isEnabled);
        Assert.False(Shown(SMALL + "Item1/Title"));
        Assert.False(Shown(SMALL + "Item1/FightBtn"));
        Assert.Equal("[42FF00]9000[-]", Text(SMALL + "Item1/NumLabel"));

        // Joining sends the team id and then asks for the teams again.
        Click(BIG + "Item0/JoinBtn");
        AwaitRequest(25, "\"team_id\":5");
        Until(() => Count(24) == 2);
    }

    [Fact]
    public void AMemberWaitsForTheLeaderToFight()
    {
        // As user 1003, who is not row 0's userid, the same button reads wait and is disabled.
        mUser.id = 1003;
        OpenDungeons();
        Click(COPIES + "Item1");
        UntilText(SMALL + "Item0/FightBtn/Label", "等待开战");
        Assert.False(Find(SMALL + "Item0/FightBtn").GetComponents<UIButton>()[0].isEnabled);
    }

    [Fact]
    public void TheLeadersFightShowsTheStandingsAndAFightReplays()
    {
        OpenDungeons();
        Click(COPIES + "Item1");
        UntilText(SMALL + "Item0/FightBtn/Label", "开战");
        // Fighting sends 26 and then fetches the standings with 27 for the same dungeon. The teams
        // canvas then gives way to the standings.
        Click(SMALL + "Item0/FightBtn");
        AwaitRequest(26, "\"fuid\":300002");
        AwaitRequest(27, "\"fuid\":300002");
        UntilText(STANDINGS + "Item0/Title/Label", "第1场");
        Assert.False(Shown("CopyTeamCanvas"));
        Assert.Equal("win", Find(STANDINGS + "Item0/State").GetComponents<UISprite>()[0].spriteName);
        Assert.Equal("龙傲天", Text(STANDINGS + "Item1/Player/Name"));
        Assert.Equal("白骨精", Text(STANDINGS + "Item1/Boss/Name"));
        Assert.Equal("head_203", Find(STANDINGS + "Item1/Boss/Icon").GetComponents<UISprite>()[0].spriteName);
        Assert.Equal("lose", Find(STANDINGS + "Item1/State").GetComponents<UISprite>()[0].spriteName);

        // Request 33 is answered again with a lost battle before the second fight's check button
        // sends replay key k-2.
        Reply(33, "{\"$protobuf\": \"BattleFightValue\", \"actionResult\": {\"result\": 1}, \"win\": 0}");
        Click(STANDINGS + "Item1/CheckBtn");
        AwaitRequest(33, "\"battleKey\":\"k-2\"");
        // A lost fight without silver or lucky rewards shows only its outcome, over the standings.
        Until(() => Player.Find("Modules/Battle/Result") != null && Player.Find("Modules/Battle/Result").GetComponent<UILabel>().text == "失败");
        Assert.False(Player.Find("Modules/Battle/Silver").activeSelf);
        Assert.False(Player.Find("Modules/Battle/Rewards").activeSelf);
        Assert.True(Shown(STANDINGS + "Item1/CheckBtn"));
    }
}
