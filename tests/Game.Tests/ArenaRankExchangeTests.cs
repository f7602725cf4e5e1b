/*
 * Exercises the arena's ranking and exchange tabs. The constructor writes replies for the
 * challenge list (14-1), the ranking list (14-3), the exchange list (14-4), an exchange (14-5) and
 * a player lookup (52-1). It then opens the arena and waits for its one challenge row, so every
 * test begins on the challenge tab and moves with SwitchTab. The class's own Player method, which
 * builds a JSON entry, hides the scene driver's type name, so the driver is always written as
 * UnityEngine.Player.
 */
using UnityEngine;
using Xunit;

public class ArenaRankExchangeTests : IDisposable
{
    private const string Row = "Modules/Arena/panel/Item";
    private const string Window = "Modules/Arena/ArenaChangeWindow(Clone)";

    private readonly CityScreensStandIn mStand = new CityScreensStandIn();

    public ArenaRankExchangeTests()
    {
        // The shared athletics block has score 250, the reputation the exchange tab shows and that
        // caps how many can be bought, and medal 20, the badge count.
        string athletics = "\"athletics\": {\"score\": 250, \"order_num\": 5, \"medal\": 20, \"refeash_gold\": 10}";
        mStand.Write("14-1.json", "{\"actionResult\": {\"result\": 1}, " + athletics + ", \"defianterList\": [" + Player(1, "青龙剑客", 5) + "]}");
        // The ranking list has ranks 1, 2 and 5 plus an empty slot, which the tab drops. This
        // leaves three rows with the player, userid 1 at rank 5, last.
        mStand.Write("14-3.json", "{\"actionResult\": {\"result\": 1}, " + athletics + ", \"defianterList\": [" +
            Player(23, "玄武真人", 1) + ", " + Player(0, "", 0) + ", " + Player(22, "朱雀仙子", 2) + ", " + Player(1, "青龙剑客", 5) + "]}");
        // Exchange 1 has five uses left and moretimes 1, so it opens the quantity window. Exchange
        // 2 has one use left and moretimes 0, so a click exchanges it at once.
        mStand.Write("14-4.json", "{\"actionResult\": {\"result\": 1}, " + athletics + ", \"exchangeList\": [" +
            "{\"exid\": 1, \"extime\": 5, \"moretimes\": 1}, {\"exid\": 2, \"extime\": 1, \"moretimes\": 0}]}");
        mStand.Write("14-5.json", "{\"result\": 1}");
        mStand.Write("52-1.json", "{\"actionResult\": {\"result\": 1}, \"nickname\": \"玄武真人\", \"level\": 20, \"hero\": \"101,102,\"}");
        ModuleManager.Show("Arena");
        // The challenge tab's only row is the player's own, so this waits until the first list is
        // drawn.
        Assert.True(UnityEngine.Player.RunUntil(() => Label(Row + "0/nickName") == "青龙剑客"), mStand.Output.ToString());
    }

    public void Dispose()
    {
        mStand.Dispose();
    }

    /// <summary>
    /// Every entry shares one guild name, which the ranking rows show in brackets, and the same
    /// rewards.
    /// </summary>
    private static string Player(int userid, string nickname, int order)
    {
        return "{\"userid\": " + userid + ", \"nickname\": \"" + nickname + "\", \"user_level\": 12, \"order_num\": " + order +
            ", \"family_name\": \"天剑门\", \"defeated\": \"\", \"hero\": \"101,\", \"rewards_level\": \"1\"" +
            ", \"reward\": [{\"num\": 1500}, {\"num\": 60}, {\"num\": 25}]}";
    }

    private static string Label(string path)
    {
        return CityScreensStandIn.Label(path);
    }

    /// <summary>
    /// The tabs of a placeholder screen share no toggle group, so the shown tab is clicked off first.
    /// </summary>
    private static void SwitchTab(string from, string to)
    {
        UnityEngine.Player.Click("Modules/Arena/" + from);
        UnityEngine.Player.Click("Modules/Arena/" + to);
    }

    [Fact]
    public void TheRankingTabListsTheTopPlayersAndShowsALineup()
    {
        SwitchTab("tabArena", "tabRank");

        // Rows 0 and 1 take the first- and second-place backgrounds. The player's row gets its own
        // background and a reward button in place of the lineup button.
        Assert.True(UnityEngine.Player.RunUntil(() => Label(Row + "2/nickName") == "青龙剑客"));
        Assert.Equal("玄武真人", Label(Row + "0/nickName"));
        Assert.Equal("rankingsOne_cellbg", UnityEngine.Player.Find(Row + "0/background").GetComponent<UISprite>().spriteName);
        Assert.Equal("rankingsTwo_cellbg", UnityEngine.Player.Find(Row + "1/background").GetComponent<UISprite>().spriteName);
        Assert.Equal("[FFCC33][天剑门][-]", Label(Row + "0/guildLabel"));
        Assert.Equal("rankings_selfcellbg", UnityEngine.Player.Find(Row + "2/background").GetComponent<UISprite>().spriteName);
        Assert.True(CityScreensStandIn.Shown(Row + "2/getReward"));
        Assert.False(CityScreensStandIn.Shown(Row + "2/lineUpBtn"));
        Assert.Equal("我的排名:[FFFF00]5[-]", Label("Modules/Arena/rankRankNum"));

        // Asking for rank 1's lineup sends 52-1 with userid 23. The popup title joins the reply's
        // nickname and level, and its hero list fills afterwards.
        UnityEngine.Player.Click(Row + "0/lineUpBtn");
        Assert.True(UnityEngine.Player.RunUntil(() => Label("Popups/CheckFormationPopup/Title") == "玄武真人  Lv.20"));
        mStand.Got("52-1 {\"userid\":23}");
        Assert.True(UnityEngine.Player.RunUntil(() => UnityEngine.Player.Find("Popups/CheckFormationPopup/ScrollView/ListContent/Item1") != null));
    }

    [Fact]
    public void TheExchangeTabExchangesOneItemAndSeveralThroughTheQuantityWindow()
    {
        SwitchTab("tabArena", "tabExchange");

        Assert.True(UnityEngine.Player.RunUntil(() => Label(Row + "1/Canvas/Name") == "青钢剑"));
        Assert.Equal("大还丹", Label(Row + "0/Canvas/Name"));
        Assert.Equal("数量:5", Label(Row + "0/Canvas/Number/Label"));
        Assert.Equal("需要声望:", Label(Row + "0/PrestigeLabel"));
        Assert.Equal("100", Label(Row + "0/PrestigeLabel/prestigeNum"));
        Assert.Equal("(本日还可兑换5次)", Label(Row + "0/Canvas/NoteLabel"));
        Assert.Equal("需要徽章:", Label(Row + "1/PrestigeLabel"));
        Assert.Equal("(共可兑换1次)", Label(Row + "1/Canvas/NoteLabel"));
        Assert.Equal("250", Label("Modules/Arena/exchangeReputationNum"));
        Assert.Equal("20", Label("Modules/Arena/exchangeBadgeNum"));

        // One left: exchanged at once.
        UnityEngine.Player.Click(Row + "1/Use");
        // A single exchange goes straight to a reward popup. 14-5 carries num 1, and the exchange
        // list is then reloaded.
        Assert.True(UnityEngine.Player.RunUntil(() => UnityEngine.Player.Find("Popups/RewardPopup") != null));
        mStand.Got("14-5 {\"exid\":2,\"num\":1}");
        mStand.WaitFor("14-4 ", 2);
        UnityEngine.Player.Click("Popups/RewardPopup/CloseButton");

        // Five left and several allowed: the quantity window, capped by reputation 250 at cost 100.
        UnityEngine.Player.Click(Row + "0/Use");
        UnityEngine.Player.Frames(2);
        // The window offers 5, the uses left. Reputation caps the amount at 250 / 100 = 2.
        Assert.Equal("共可购买 [ffff00]5[-] 个", Label(Window + "/Form/Number"));
        Assert.Equal("大还丹", Label(Window + "/Form/Name"));
        // Typing 9 is clamped to 2, an empty input falls back to 1, and Increase10 from 1 still
        // stops at 2.
        UnityEngine.Player.Type(Window + "/Form/Input", "9");
        Assert.Equal("2", Input());
        UnityEngine.Player.Type(Window + "/Form/Input", "");
        Assert.Equal("1", Input());
        UnityEngine.Player.Click(Window + "/Form/Increase10");
        Assert.Equal("2", Input());
        // Confirming closes the window and sends the clamped quantity, 2.
        UnityEngine.Player.Click(Window + "/Confirm");
        Assert.False(CityScreensStandIn.Shown(Window));

        Assert.True(UnityEngine.Player.RunUntil(() => UnityEngine.Player.Find("Popups/RewardPopup/ScrollView/ListContent/Item0") != null));
        mStand.Got("14-5 {\"exid\":1,\"num\":2}");
        GameObject reward = UnityEngine.Player.Find("Popups/RewardPopup/ScrollView/ListContent/Item0");
        // The first reward item of the two exchanges holds 10. The exchange list is then fetched a
        // third time.
        Assert.Equal(10, ((DirectValue)reward.GetComponent<UIGoodsItemRenderer>().Data).num);
        mStand.WaitFor("14-4 ", 3);
    }

    [Fact]
    public void ARefusedExchangeShowsTheServerMessage()
    {
        // The refusal has result 0 and a msg. The message shows in a label alert and no reward
        // popup opens.
        mStand.Write("14-5.json", "{\"result\": 0, \"status\": 0, \"msg\": \"声望不足\"}");
        SwitchTab("tabArena", "tabExchange");
        Assert.True(UnityEngine.Player.RunUntil(() => Label(Row + "1/Canvas/Name") == "青钢剑"));

        UnityEngine.Player.Click(Row + "1/Use");

        Assert.True(UnityEngine.Player.RunUntil(() => Label("Popups/LabelAlert/Label") == "声望不足"));
        Assert.Null(UnityEngine.Player.Find("Popups/RewardPopup"));
    }

    /// <summary>
    /// Reads the quantity field's current text.
    /// </summary>
    private static string Input()
    {
        return UnityEngine.Player.Find(Window + "/Form/Input").GetComponent<UIInput>().value;
    }
}
