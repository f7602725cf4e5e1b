using UnityEngine;
using Xunit;

/// <summary>
/// The dragon-orb grab: the map of guilds as mountains with the orb tabs, the target guild popup,
/// choosing a grab team and starting the fight, and the grab log.
/// </summary>
public class GrabPearlTests : ArmyGroupTestBase
{
    private const string GRAB = "Modules/GrabPearl/";
    private const string TEAM = "GrabTeamWin/";
    private const string MEMBERS = TEAM + "Top/TopCanvas/ScrollView/ListContent/";
    private const string SLOTS = TEAM + "Bom/BomCanvas/ScrollView/PlayCanvas/";

    public GrabPearlTests()
    {
        // These statics outlive the test instance, so each test resets them. 99913 is the first
        // orb tab.
        GrabPearlModel.dragon_type = 99913;
        GrabPearlModel.hostile_list = new List<int>();
        GrabPearlModel.mine = null;
        // building_change "5,2|10,3": a guild with 12 orbs shows mountains3, one with 5 shows
        // mountains2, and one with 1 shows mountains1.
        XmlModel.Parse("XmlBallRob", "<XmlBallRob><item id=\"1\" building_change=\"5,2|10,3\"/></XmlBallRob>");
        // lv3 of 26 is the member cap for a level-3 guild, shown as "18/26".
        XmlModel.Parse("XmlBpMenbers", "<XmlBpMenbers><item id=\"1\" lv1=\"20\" lv2=\"24\" lv3=\"26\"/></XmlBpMenbers>");
        XmlModel.Parse("XmlHero", "<XmlHero><item id=\"10001\" name=\"青龙剑客\" quality=\"3\"/><item id=\"10002\" name=\"白虎刀客\" quality=\"4\"/></XmlHero>");

        // Ten guilds fill page 0 with nine and leave only a10 on page 1. hostile_list [7] marks
        // 白虎堂. mine is the player, who fills the first team slot.
        Reply(30, """
            {"actionResult": {"result": 1},
             "familyList": [
               {"family_id": 7, "family_name": "白虎堂", "level": 3, "battle_num": 250000, "crew_num": 18, "dragon_ball_num": 12, "defend_rate": 20},
               {"family_id": 8, "family_name": "朱雀门", "level": 2, "battle_num": 120000, "crew_num": 9, "dragon_ball_num": 5, "defend_rate": 10},
               {"family_id": 9, "family_name": "玄武宫", "level": 1, "battle_num": 60000, "crew_num": 5, "dragon_ball_num": 1, "defend_rate": 5},
               {"family_id": 10, "family_name": "a4", "dragon_ball_num": 0}, {"family_id": 11, "family_name": "a5", "dragon_ball_num": 0},
               {"family_id": 12, "family_name": "a6", "dragon_ball_num": 0}, {"family_id": 13, "family_name": "a7", "dragon_ball_num": 0},
               {"family_id": 14, "family_name": "a8", "dragon_ball_num": 0}, {"family_id": 15, "family_name": "a9", "dragon_ball_num": 0},
               {"family_id": 16, "family_name": "a10", "dragon_ball_num": 0}],
             "hostile_list": [7],
             "mine": {"user_id": 1001, "nick_name": "龙傲天", "img_id": 10001, "battle_num": 52000}}
            """);
        // Expected display order is 路人甲 (50000, already called), 叶良辰 (41000), 赵日天 (9000), 路人乙
        // (1000), which is battle_num descending.
        Reply(31, """
            {"actionResult": {"result": 1}, "crewList": [
              {"user_id": 1003, "nick_name": "赵日天", "img_id": 10002, "battle_num": 9000, "have_call": false, "selected": 0},
              {"user_id": 1002, "nick_name": "叶良辰", "img_id": 10002, "battle_num": 41000, "have_call": false, "selected": 0},
              {"user_id": 1004, "nick_name": "路人甲", "img_id": 10002, "battle_num": 50000, "have_call": true, "selected": 0},
              {"user_id": 1005, "nick_name": "路人乙", "img_id": 10002, "battle_num": 1000, "have_call": false, "selected": 0}]}
            """);
    }

    /// <summary>
    /// Waits for request 30 with the current orb kind, then for the player data and page 1's grid.
    /// </summary>
    private void OpenGrab()
    {
        ModuleManager.Show("GrabPearl");
        AwaitRequest(30, "\"dragon_type\":99913");
        Until(() => GrabPearlModel.mine != null && Player.Find(GRAB + "MapCanvas/ScrollView/ListContent/Item1/Grid") != null);
    }

    private static GameObject GFind(string path)
    {
        GameObject go = Player.Find(GRAB + path);
        Assert.True(go != null, "no object at " + path);
        return go;
    }

    private static string GText(string path)
    {
        // Takes the first UILabel when an object carries several.
        return GFind(path).GetComponents<UILabel>()[0].text;
    }

    private static bool GShown(string path)
    {
        GameObject go = Player.Find(GRAB + path);
        return go != null && go.activeInHierarchy;
    }

    /// <summary>
    /// The mountain renderers of map page page.
    /// </summary>
    private static UIMountainsItemRenderer[] Mountains(int page)
    {
        // Includes inactive renderers, so hidden slots on a part-filled page still count.
        return GFind("MapCanvas/ScrollView/ListContent/Item" + page + "/Grid").GetComponentsInChildren<UIMountainsItemRenderer>(true);
    }

    private static string Label(Component c, string path)
    {
        return c.transform.Find(path).GetComponent<UILabel>().text;
    }

    private static string Sprite(Component c, string path)
    {
        return c.transform.Find(path).GetComponent<UISprite>().spriteName;
    }

    [Fact]
    public void TheMapShowsTheGuildsAsMountainsOnPagesOfNineAndTheOrbTabsSwitchKind()
    {
        OpenGrab();
        Player.Frames(2);
        UIMountainsItemRenderer[] first = Mountains(0);
        Assert.Equal(9, first.Length);
        Assert.Equal("mountains3", Sprite(first[0], "Image"));
        Assert.Equal("[FFAE00]白虎堂[-]", Label(first[0], "NameLabel"));
        Assert.Equal("X12", Label(first[0], "Icon/Label"));
        Assert.Equal("daoju_99913", Sprite(first[0], "Icon"));
        // Didui is shown only on the hostile guild.
        Assert.True(first[0].transform.Find("Didui").gameObject.activeSelf);
        Assert.Equal("mountains2", Sprite(first[1], "Image"));
        Assert.Equal("[FF00C6]朱雀门[-]", Label(first[1], "NameLabel"));
        Assert.False(first[1].transform.Find("Didui").gameObject.activeSelf);
        Assert.Equal("mountains1", Sprite(first[2], "Image"));
        Assert.Equal("[00A2FF]玄武宫[-]", Label(first[2], "NameLabel"));
        UIMountainsItemRenderer[] second = Mountains(1);
        Assert.True(second[0].gameObject.activeSelf);
        Assert.Equal("[00A2FF]a10[-]", Label(second[0], "NameLabel"));
        Assert.False(second[1].gameObject.activeSelf);

        // Tab i is orb kind 99913 + i: Item6 is 99919, Item1 is 99914 and Item2 is 99915.
        Assert.Equal("daoju_99919", GFind("PearlCanvas/ListContent/Item6/Icon").GetComponents<UISprite>()[0].spriteName);
        // The selected tab is at full alpha and the others at 0.5.
        Assert.Equal(1f, GFind("PearlCanvas/ListContent/Item0/Icon").GetComponents<UISprite>()[0].alpha);
        Assert.Equal(0.5f, GFind("PearlCanvas/ListContent/Item1/Icon").GetComponents<UISprite>()[0].alpha);

        Player.Click(GRAB + "PearlCanvas/ListContent/Item1/Icon");
        AwaitRequest(30, "\"dragon_type\":99914");
        Until(() => GFind("PearlCanvas/ListContent/Item1/Icon").GetComponents<UISprite>()[0].alpha == 1f);
        Assert.Equal(0.5f, GFind("PearlCanvas/ListContent/Item0/Icon").GetComponents<UISprite>()[0].alpha);
        Assert.Equal("daoju_99914", Sprite(Mountains(0)[0], "Icon"));
    }

    [Fact]
    public void ARefusedOrbKindKeepsTheShownOne()
    {
        OpenGrab();
        // The 30 answer is replaced after opening, so only the tab switch is refused.
        Reply(30, """{"actionResult": {"result": 0, "msg": "该龙珠尚未开放"}}""");
        Player.Click(GRAB + "PearlCanvas/ListContent/Item2/Icon");
        AwaitRequest(30, "\"dragon_type\":99915");
        Until(() => Player.Show().Contains("该龙珠尚未开放"));
        // A refusal leaves dragon_type and the highlighted tab unchanged.
        Assert.Equal(99913, GrabPearlModel.dragon_type);
        Assert.Equal(1f, GFind("PearlCanvas/ListContent/Item0/Icon").GetComponents<UISprite>()[0].alpha);
    }

    [Fact]
    public void AMountainOpensTheTargetGuildPopup()
    {
        OpenGrab();
        Player.Click(GRAB + "MapCanvas/ScrollView/ListContent/Item0/Grid/MountainsItemRenderer(Clone)");
        Until(() => GShown("SnatchWin") && GText("SnatchWin/From/GangName/GangNameLabel") == "白虎堂");
        Assert.Equal("3级", GText("SnatchWin/From/GangLevel/GangLevelLabel"));
        Assert.Equal("250000", GText("SnatchWin/From/GangFight/GangFightLabel"));
        Assert.Equal("18/26", GText("SnatchWin/From/GangPeople/GangPeopleLabel"));
        Assert.Equal("X12", GText("SnatchWin/From/NumLabel"));
        Assert.Equal("该帮派防守加成为:20%", GText("SnatchWin/From/AdditionLabel"));
        Assert.True(GShown("SnatchWin/From/HostileLabel"));

        Player.Click(GRAB + "SnatchWin/From/CloseBtn");
        Assert.False(GShown("SnatchWin"));
        // Closing the popup sends no 31.
        Assert.Equal(0, Count(31));
    }

    [Fact]
    public void AGrabTeamOfThreeStartsTheFightAgainstTheTarget()
    {
        OpenGrab();
        Player.Click(GRAB + "MapCanvas/ScrollView/ListContent/Item0/Grid/MountainsItemRenderer(Clone)");
        Until(() => GShown("SnatchWin"));
        Player.Click(GRAB + "SnatchWin/From/SnatchBtn");
        AwaitRequest(31);
        Until(() => Player.Find(GRAB + MEMBERS + "Item3/Name") != null && GText(MEMBERS + "Item3/Name") == "路人乙");
        Assert.False(GShown("SnatchWin"));
        Assert.Equal("路人甲", GText(MEMBERS + "Item0/Name"));
        Assert.Equal("已召集过", GText(MEMBERS + "Item0/ConveneLabel"));
        // A member who has already been called shows no toggle.
        Assert.False(GShown(MEMBERS + "Item0/CheckToggle"));
        Assert.Equal("叶良辰", GText(MEMBERS + "Item1/Name"));
        Assert.Equal("龙傲天", GText(SLOTS + "Slot0/Name"));
        // Slot0 is the player from mine, shown with the crown.
        Assert.True(GShown(SLOTS + "Slot0/Crown"));
        Assert.False(GShown(SLOTS + "Slot1/Name"));

        Player.Click(GRAB + TEAM + "Bom/PlayBtn");
        // Starting with fewer than three members is refused.
        Until(() => Player.Show().Contains("请组织好一个3人队伍再开战"));

        Player.Click(GRAB + MEMBERS + "Item1/CheckToggle");
        Player.Click(GRAB + MEMBERS + "Item2/CheckToggle");
        Player.Click(GRAB + MEMBERS + "Item3/CheckToggle");
        Player.Frames(2);
        // The player plus two members makes three, so the third check is refused and its toggle
        // stays off.
        Assert.True(Player.Show().Contains("最多只能召集两位队员"));
        Assert.False(GFind(MEMBERS + "Item3/CheckToggle").GetComponents<UIToggle>()[0].value);
        Assert.Equal("叶良辰", GText(SLOTS + "Slot1/Name"));
        Assert.Equal("赵日天", GText(SLOTS + "Slot2/Name"));
        Assert.False(GShown(SLOTS + "Slot2/Crown"));

        Player.Click(GRAB + TEAM + "Bom/PlayBtn");
        // fight_ids is the player followed by the checked members in order, joined by "|".
        // family_id is the clicked guild and dragon_type is the current tab.
        Assert.True(Player.RunUntil(() => mServer.Log.Exists(e => e.StartsWith("9-38 ") && e.Contains("\"fight_ids\":\"1001|1002|1003\"")
            && e.Contains("\"family_id\":7") && e.Contains("\"dragon_type\":99913"))));
    }

    [Fact]
    public void TheGrabLogTellsAttacksAndDefences()
    {
        Reply(32, """
            {"actionResult": {"result": 1}, "logList": [
              {"time": 1500000000, "dragon_type": 99913, "dragon_num": 1, "fight_side": "ak", "nickname": "龙傲天", "enemy_family_name": "朱雀门", "win_flag": 1},
              {"time": 1500003600, "dragon_type": 99914, "dragon_num": 2, "fight_side": "df", "nickname": "叶良辰", "enemy_family_name": "白虎堂", "win_flag": 1},
              {"time": 1500007200, "dragon_type": 99914, "dragon_num": 1, "fight_side": "df", "nickname": "赵日天", "enemy_family_name": "玄武宫", "win_flag": 0}]}
            """);
        OpenGrab();
        Player.Click(GRAB + "LogBtn");
        AwaitRequest(32);
        const string LOG = "SnatchLogWin/From/Canvas/ScrollView/ListContent/";
        Until(() => Player.Find(GRAB + LOG + "Item2/InfoLabel") != null && GText(LOG + "Item2/InfoLabel") != "");
        DateTime time = TimeHelper.GetTime(1500000000);
        // Month, day and time are unpadded, and the expected value uses the same conversion.
        Assert.Equal(time.Month + "月" + time.Day + "日" + time.Hour + ":" + time.Minute + ":" + time.Second, GText(LOG + "Item0/TimeLabel"));
        // An "ak" row with win 1 reads as our attack taking the orb. 99913 is named 一星龙珠 and 99914
        // 二星龙珠.
        Assert.Equal("[42FF00]本帮派成员[FFAE00]龙傲天[-]向[FFAE00]朱雀门[-]帮派发起了进攻，成功夺得了[FF00C6]一星龙珠[-][-]", GText(LOG + "Item0/InfoLabel"));
        Assert.Equal("[FF0000][FFAE00]白虎堂[-]帮派的成员[FFAE00]叶良辰[-]向我们发起了进攻，夺走了[FF00C6]二星龙珠[-][-]", GText(LOG + "Item1/InfoLabel"));
        // X2 is the row's dragon_num.
        Assert.Equal("X2", GText(LOG + "Item1/Icon/Label"));
        Assert.Equal("daoju_99914", GFind(LOG + "Item1/Icon").GetComponents<UISprite>()[0].spriteName);
        Assert.Equal("[00A2FF][FFAE00]玄武宫[-]帮派的成员[FFAE00]赵日天[-]向我们发起了进攻，企图夺走龙珠，但被我们成功击退了！[-]", GText(LOG + "Item2/InfoLabel"));
        // A "df" row with win_flag 0 is a repelled attack, so it shows no orb icon.
        Assert.False(GShown(LOG + "Item2/Icon"));

        Player.Click(GRAB + "SnatchLogWin/From/CloseBtn");
        Assert.False(GShown("SnatchLogWin"));
    }
}
