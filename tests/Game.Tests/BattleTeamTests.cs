/*
 * Plays the FIGHT reply through the team battle module and checks the board, the outcome and the
 * screens that follow. The grab test reaches cmd 38 the way the player does: map, snatch button,
 * then the team window with both crew picked. The other tests call
 * BattleTeamModel.StartDragonBattle directly. Which side is drawn at the bottom follows the
 * player's id, so changing mUser.id flips the board. Cards are looked up by userid-hero_id, and
 * those whose last update has isDie Y are gone after playback. The report popup lives under
 * Popups, so it survives the battle module closing.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The team battle of a grab: the 9/38 reply (protobuf) seen from the player's side, the three lanes
/// played to the end, the result screen, the trophy popup, the round report and a replay.
/// </summary>
public class BattleTeamTests : ArmyGroupTestBase
{
    private const string BATTLE = "Modules/BattleTeam/";
    private const string CARDS = BATTLE + "Battleground/CardSurface/";
    /// <summary>
    /// FINISH and TROPHY are cloned prefabs inside the battle module, while REPORT sits under
    /// Popups and outlasts it.
    /// </summary>
    private const string FINISH = BATTLE + "BattleTeamNormalFinish(Clone)/";
    private const string TROPHY = BATTLE + "BattleTeamDragonReward(Clone)/";
    private const string REPORT = "Popups/BattleTeamReport(Clone)/";
    private const string GRAB = "Modules/GrabPearl/";
    private const string TEAM = GRAB + "GrabTeamWin/";

    // The player (1001) attacks with 1002 and 1003 against 2001-2003: lane one 1001 beats 2001, lane two
    // 2002 beats 1002 and then falls to 1001 coming over from lane one, lane three 1003 beats 2003 in two
    // rounds. The attackers win; the rewards hold the one-star orb (the trophy) and silver.
    private const string FIGHT = """
{"$protobuf": "BattleTeamFightValue",
 "actionResult": {"result": 1},
 "win": 1,
 "rewardinfo": [{"bid": 9, "id": 99913, "num": 1, "ctype": "resource"}, {"bid": 9, "id": 1, "num": 5000, "ctype": "silver"}],
 "teamInfo": {
   "akinfo": [{"userid": "1001", "nickName": "龙傲天", "heroid": 10001}, {"userid": "1002", "nickName": "叶良辰", "heroid": 10002}, {"userid": "1003", "nickName": "赵日天", "heroid": 10003}],
   "dfinfo": [{"userid": "2001", "nickName": "白虎甲", "heroid": 10002}, {"userid": "2002", "nickName": "白虎乙", "heroid": 10003}, {"userid": "2003", "nickName": "白虎丙", "heroid": 10001}],
   "channelOne": [{"battleInfo": {
     "akArmy": [{"userid": "1001", "hero_id": 10001, "hp": 1000}], "dfArmy": [{"userid": "2001", "hero_id": 10002, "hp": 800}],
     "result": [{"killer_update": [{"userid": "1001", "hero_id": 10001, "killNum": 200, "currentHp": 800, "isDie": "N"}],
                 "be_killer_update": [{"userid": "2001", "hero_id": 10002, "killNum": 800, "currentHp": 0, "isDie": "Y"}]}]}}],
   "channelTwo": [{"battleInfo": {
     "akArmy": [{"userid": "1002", "hero_id": 10002, "hp": 900}], "dfArmy": [{"userid": "2002", "hero_id": 10003, "hp": 1200}],
     "result": [{"killer_update": [{"userid": "2002", "hero_id": 10003, "killNum": 300, "currentHp": 900, "isDie": "N"}],
                 "be_killer_update": [{"userid": "1002", "hero_id": 10002, "killNum": 900, "currentHp": 0, "isDie": "Y"}]},
                {"killer_update": [{"userid": "1001", "hero_id": 10001, "killNum": 200, "currentHp": 600, "isDie": "N"}],
                 "be_killer_update": [{"userid": "2002", "hero_id": 10003, "killNum": 900, "currentHp": 0, "isDie": "Y"}]}]}}],
   "channelThree": [{"battleInfo": {
     "akArmy": [{"userid": "1003", "hero_id": 10003, "hp": 1000}], "dfArmy": [{"userid": "2003", "hero_id": 10001, "hp": 1000}],
     "result": [{"killer_update": [{"userid": "1003", "hero_id": 10003, "killNum": -100, "currentHp": 1000, "isDie": "N"}],
                 "be_killer_update": [{"userid": "2003", "hero_id": 10001, "killNum": 500, "currentHp": 500, "isDie": "N"}]},
                {"killer_update": [{"userid": "1003", "hero_id": 10003, "killNum": 0, "currentHp": 1000, "isDie": "N"}],
                 "be_killer_update": [{"userid": "2003", "hero_id": 10001, "killNum": 500, "currentHp": 0, "isDie": "Y"}]}]}}],
   "battleRoundInfo": [
     {"battleKey": "k1", "winSide": 1, "userinfo": [{"userid": "1001", "nickName": "龙傲天", "heroid": 10001}, {"userid": "2001", "nickName": "白虎甲", "heroid": 10002}]},
     {"battleKey": "k2", "winSide": 2, "userinfo": [{"userid": "1002", "nickName": "叶良辰", "heroid": 10002}, {"userid": "2002", "nickName": "白虎乙", "heroid": 10003}]},
     {"battleKey": "k3", "winSide": 1, "userinfo": [{"userid": "1003", "nickName": "赵日天", "heroid": 10003}, {"userid": "2003", "nickName": "白虎丙", "heroid": 10001}]},
     {"battleKey": "k4", "winSide": 1, "userinfo": [{"userid": "1001", "nickName": "龙傲天", "heroid": 10001}, {"userid": "2002", "nickName": "白虎乙", "heroid": 10003}]}]}}
""";

    public BattleTeamTests()
    {
        // These model fields are static and persist across tests, so each test resets them.
        // dragon_type 99913 matches the orb in rewardinfo, which makes that reward the trophy.
        GrabPearlModel.dragon_type = 99913;
        GrabPearlModel.hostile_list = new List<int>();
        GrabPearlModel.mine = null;
        XmlModel.Parse("XmlBallRob", "<XmlBallRob><item id=\"1\" building_change=\"5,2|10,3\"/></XmlBallRob>");
        XmlModel.Parse("XmlBpMenbers", "<XmlBpMenbers><item id=\"1\" lv1=\"20\"/></XmlBpMenbers>");
        // Quality chooses the card border, so quality 4 gives hero_frame_4; 10003 has no
        // head_icon.
        XmlModel.Parse("XmlHero", "<XmlHero><item id=\"10001\" name=\"青龙剑客\" quality=\"3\" head_icon=\"hero_10001\"/>" +
            "<item id=\"10002\" name=\"白虎刀客\" quality=\"4\" head_icon=\"hero_10002\"/><item id=\"10003\" name=\"朱雀\" quality=\"5\"/></XmlHero>");
        // The grab map (cmd 30) lists one guild to attack, and cmd 31 lists the crew the team
        // window offers.
        Reply(30, """
            {"actionResult": {"result": 1}, "familyList": [{"family_id": 7, "family_name": "白虎堂", "level": 1, "dragon_ball_num": 12}],
             "hostile_list": [], "mine": {"user_id": 1001, "nick_name": "龙傲天", "img_id": 10001}}
            """);
        Reply(31, """
            {"actionResult": {"result": 1}, "crewList": [
              {"user_id": 1002, "nick_name": "叶良辰", "img_id": 10002, "have_call": false, "selected": 0},
              {"user_id": 1003, "nick_name": "赵日天", "img_id": 10003, "have_call": false, "selected": 0}]}
            """);
        Reply(33, """{ "actionResult": { "result": 1 }, "battleKey": "$request.battleKey" }""");
    }

    /// <summary>
    /// Sends the grab team 1001|1002|1003 against guild 7, as the player does from the grab map.
    /// </summary>
    private void StartGrab()
    {
        ModuleManager.Show("GrabPearl");
        Until(() => Player.Find(GRAB + "MapCanvas/ScrollView/ListContent/Item0/Grid/MountainsItemRenderer(Clone)") != null);
        Player.Click(GRAB + "MapCanvas/ScrollView/ListContent/Item0/Grid/MountainsItemRenderer(Clone)");
        Player.Click(GRAB + "SnatchWin/From/SnatchBtn");
        Until(() => Player.Find(TEAM + "Top/TopCanvas/ScrollView/ListContent/Item1/CheckToggle") != null);
        Player.Click(TEAM + "Top/TopCanvas/ScrollView/ListContent/Item0/CheckToggle");
        Player.Click(TEAM + "Top/TopCanvas/ScrollView/ListContent/Item1/CheckToggle");
        Player.Frames(2);
        Player.Click(TEAM + "Bom/PlayBtn");
    }

    /// <summary>
    /// Returns null both when no card matches and when CardSurface itself is missing, so
    /// Assert.Null on a card means it is off the board.
    /// </summary>
    private static UIBattleTeamHeroRender Card(string key)
    {
        GameObject surface = Player.Find(BATTLE + "Battleground/CardSurface");
        if (surface == null)
        {
            return null;
        }
        foreach (UIBattleTeamHeroRender card in surface.GetComponentsInChildren<UIBattleTeamHeroRender>())
        {
            // Each card's Data is cast to BattleCardValue, and the key is its userid and hero_id
            // joined by a dash.
            if (((BattleCardValue)card.Data).userid + "-" + ((BattleCardValue)card.Data).hero_id == key)
            {
                return card;
            }
        }
        return null;
    }

    /// <summary>
    /// Reads the first UILabel of an object already found, unlike the base's path-based Text.
    /// </summary>
    private static string Text(GameObject go)
    {
        return go.GetComponent<UILabel>().text;
    }

    [Fact]
    public void AGrabFightPlaysItsThreeLanesToTheResultTheTrophyTheReportAndAReplay()
    {
        Reply(38, FIGHT);
        StartGrab();
        // The grab request carries family_id 7, the guild picked from the cmd 30 list.
        AwaitRequest(38, "\"family_id\":7");
        Until(() => Player.Find("Modules/BattleTeam") != null && Card("1001-10001") != null);
        // Starting the battle closes the grab module.
        Assert.Null(Player.Find("Modules/GrabPearl"));

        // The player's cards stand at the bottom, the enemy's at the top, one per lane.
        Assert.Equal(new Vector3(-180, -172, 0), Card("1001-10001").transform.localPosition);
        // When the player attacks, attackers sit at y -172 and defenders at 172. x is the lane:
        // -180 for lane one and 0 for lane two.
        Assert.Equal(new Vector3(0, 172, 0), Card("2002-10003").transform.localPosition);
        Assert.Equal("龙傲天", Text(Card("1001-10001").transform.Find("Nickname").gameObject));
        Assert.Equal("白虎丙", Text(Card("2003-10001").transform.Find("Nickname").gameObject));

        // RunUntil gets a larger bound of 600 to cover the whole playback, and the extra 30 frames
        // let the last moves settle.
        Assert.True(Player.RunUntil(() => Player.Find(FINISH + "Label") != null, 600));
        Player.Frames(30);
        // Round 2 matches the most result entries in any lane; lanes two and three have two each.
        Assert.Equal("回合:   2", Text(Player.Find(BATTLE + "Foreground/Top/Round")));
        // The three defenders and 1002 all end with isDie Y and are removed, while 1001 and 1003
        // stay.
        Assert.Null(Card("2001-10002"));
        Assert.Null(Card("2002-10003"));
        Assert.Null(Card("2003-10001"));
        Assert.Null(Card("1002-10002"));
        // The lane-one card crossed into lane two for its second fight.
        Assert.Equal(0f, Card("1001-10001").transform.localPosition.x);
        // The HP bar is currentHp over hp. 1001 starts at 1000, drops to 800 in lane one and to
        // 600 in lane two, giving 0.6, compared to three decimal places.
        Assert.Equal(0.6f, Card("1001-10001").transform.Find("HPProgressBar").GetComponent<UIProgressBar>().value, 3);

        Assert.Single(Player.Find("Modules/BattleTeam").GetComponentsInChildren<BattleTeamNormalFinishController>());
        Assert.Equal("0000000", Player.Find(FINISH + "Background/Title").GetComponent<UISprite>().spriteName);
        Assert.Equal("战后你还收获了以下战利品：", Text(Player.Find(FINISH + "Label")));
        // rewardinfo has two entries, but the spoils grid holds a single renderer.
        Assert.Single(Player.Find(FINISH + "Spoils/ScrollView/Grid").GetComponentsInChildren<UIGoodsItemRenderer>());
        // The trophy popup shows the orb's name from XmlResourceBaseCell, a newline, then X and
        // the reward's num of 1.
        Assert.Equal("一星龙珠\nX1", Text(Player.Find(TROPHY + "GetItem/Number")));

        Player.Click(TROPHY + "Confirm");
        Player.Frames(1);
        Assert.Null(Player.Find(TROPHY + "GetItem"));

        // Opening the report closes the battle module.
        Player.Click(FINISH + "Report");
        Until(() => Player.Find(REPORT + "ScrollView/Layout/Item3/Defender/Name") != null);
        Assert.Null(Player.Find("Modules/BattleTeam"));
        // With no other module left, the closed battle leaves the player in the city.
        Assert.NotNull(Player.Find("Modules/Main"));
        // Each report row's sprite follows winSide from the player's side, where 1 is win and 2 is
        // lose. Item1 is k2, which 1002 lost.
        Assert.Equal("win", Player.Find(REPORT + "ScrollView/Layout/Item0/Result").GetComponent<UISprite>().spriteName);
        Assert.Equal("lose", Player.Find(REPORT + "ScrollView/Layout/Item1/Result").GetComponent<UISprite>().spriteName);
        Assert.Equal("叶良辰", Text(Player.Find(REPORT + "ScrollView/Layout/Item1/Attacker/Name")));
        Assert.Equal("白虎乙", Text(Player.Find(REPORT + "ScrollView/Layout/Item3/Defender/Name")));
        // 1002's hero 10002 has quality 4 in XmlHero, hence hero_frame_4.
        Assert.Equal("hero_frame_4", Player.Find(REPORT + "ScrollView/Layout/Item1/Attacker/Border").GetComponent<UISprite>().spriteName);

        // Replaces the cmd 33 answer with a single battle that the attacker wins.
        Reply(33, "{\"$protobuf\": \"BattleFightValue\", \"actionResult\": {\"result\": 1}, \"win\": 1}");
        Player.Click(REPORT + "ScrollView/Layout/Item1/Check");
        // Check sends the row's battleKey (k2 for Item1), and the replay opens the single battle
        // module with its win text.
        AwaitRequest(33, "\"battleKey\":\"k2\"");
        Until(() => Player.Find("Modules/Battle/Result") != null && Text(Player.Find("Modules/Battle/Result")) == "胜利");
    }

    [Fact]
    public void ADefenderSeesTheFightFromItsSideAndLosesItWithoutTheTrophy()
    {
        // As user 2002 the player is a defender, so defenders take the bottom row and attackers
        // the top.
        mUser.id = 2002;
        Reply(38, FIGHT);
        // Calling the model directly skips the grab map, and an empty ASObject is passed as the
        // request.
        ModelManager.GetModel<BattleTeamModel>().StartDragonBattle(new ASObject());
        Until(() => Card("2002-10003") != null);
        Assert.Equal(new Vector3(0, -172, 0), Card("2002-10003").transform.localPosition);
        Assert.Equal(new Vector3(-180, 172, 0), Card("1001-10001").transform.localPosition);

        Assert.True(Player.RunUntil(() => Player.Find(FINISH + "Label") != null, 600));
        Player.Frames(30);
        // win 1 is the attackers' win, so the defender gets the failure text, no light and no
        // trophy popup, even though rewardinfo holds the orb.
        Assert.Equal("抢夺失败... 但意外收获了一些战利品。", Text(Player.Find(FINISH + "Label")));
        Assert.False(Player.Find(FINISH + "Background/Light").activeSelf);
        Assert.Null(Player.Find(BATTLE + "BattleTeamDragonReward(Clone)"));
        Assert.Null(Card("2002-10003"));
        // Attacker 1003 survives lane three, so its card stays.
        Assert.NotNull(Card("1003-10003"));

        // Confirming the result closes the battle module.
        Player.Click(FINISH + "Confirm");
        Player.Frames(2);
        Assert.Null(Player.Find("Modules/BattleTeam"));
    }

    [Fact]
    public void ACardWhoseHeroIsMissingFromTheTableStillTracksItsHealth()
    {
        // Re-parses XmlHero without 10001, so card 1001-10001 has no hero row, yet its bar still
        // ends at 600/1000.
        XmlModel.Parse("XmlHero", "<XmlHero><item id=\"10002\" name=\"白虎刀客\" quality=\"4\"/><item id=\"10003\" name=\"朱雀\" quality=\"5\"/></XmlHero>");
        Reply(38, FIGHT);
        ModelManager.GetModel<BattleTeamModel>().StartDragonBattle(new ASObject());

        Assert.True(Player.RunUntil(() => Player.Find(FINISH + "Label") != null, 600));
        Player.Frames(30);
        Assert.Equal(0.6f, Card("1001-10001").transform.Find("HPProgressBar").GetComponent<UIProgressBar>().value, 3);
    }

    [Fact]
    public void ARefusedFightOpensNoBattleAndShowsWhyOnlyForStatusZero()
    {
        // result 0 opens no battle, and with status 0 the msg is shown.
        Reply(38, """{"$protobuf": "BattleTeamFightValue", "actionResult": {"result": 0, "status": 0, "msg": "对方正处于保护期"}}""");
        ModelManager.GetModel<BattleTeamModel>().StartDragonBattle(new ASObject());
        Assert.True(Player.RunUntil(() => Player.Show().Contains("对方正处于保护期")));

        Reply(38, """{"$protobuf": "BattleTeamFightValue", "actionResult": {"result": 0, "status": 2, "msg": "队伍已解散"}}""");
        ModelManager.GetModel<BattleTeamModel>().StartDragonBattle(new ASObject());
        // Waits for the second request to be logged, then gives frames for any message to appear
        // before checking that status 2 shows none.
        Assert.True(Player.RunUntil(() => Count(38) == 2));
        Player.Frames(10);
        Assert.DoesNotContain("队伍已解散", Player.Show());
        Assert.Null(Player.Find("Modules/BattleTeam"));
    }
}
