/*
 * Drives the arena screen's challenge tab against canned replies that the constructor writes into
 * mStand for request codes 14-1, 14-2 and 14-6, so every test starts from the same four-entry
 * list. A test shows the module and runs the player until a label reaches an expected text. It
 * then clicks rows and checks what mStand recorded. WaitFor takes the code prefix and, where
 * given, the running total of such requests, such as 2 after the first refresh and 3 after a
 * fight. Got checks a request body. Labels are read by scene path, with Row plus an index naming
 * one list row.
 */
using UnityEngine;
using Xunit;

public class ArenaChallengeTests : IDisposable
{
    private const string Row = "Modules/Arena/panel/Item";

    private readonly CityScreensStandIn mStand = new CityScreensStandIn();

    public ArenaChallengeTests()
    {
        // The default list has ranks 4, 5 and 2 plus an empty slot with userid 0. This lets the
        // tests check that the empty slot is dropped and the rows are sorted by order_num. The
        // player's own rank in athletics is also 5, the same as userid 1, and refeash_gold 10 is
        // the cost the player's row shows.
        mStand.Write("14-1.json", "{\"actionResult\": {\"result\": 1}, \"athletics\": {\"score\": 250, \"order_num\": 5, \"medal\": 20, \"refeash_gold\": 10}, \"defianterList\": [" +
            Opponent(21, "白虎刀客", 4) + ", " + Opponent(0, "", 0) + ", " + Opponent(1, "青龙剑客", 5) + ", " + Opponent(22, "朱雀仙子", 2) + "]}");
        mStand.Write("14-2.json", "{\"result\": 1}");
        mStand.Write("14-6.json", "{\"actionResult\": {\"result\": 1}, \"win\": 1}");
    }

    public void Dispose()
    {
        mStand.Dispose();
    }

    /// <summary>
    /// Every opponent shares the same level, lineup and three rewards. The first reward, 800, is
    /// what rewardNum0 shows.
    /// </summary>
    private static string Opponent(int userid, string nickname, int order)
    {
        return "{\"userid\": " + userid + ", \"nickname\": \"" + nickname + "\", \"user_level\": 12, \"order_num\": " + order +
            ", \"family_name\": \"\", \"defeated\": \"A\", \"hero\": \"101,102,\", \"rewards_level\": \"2\"" +
            ", \"reward\": [{\"num\": 800}, {\"num\": 25}, {\"num\": 10}]}";
    }

    /// <summary>
    /// A list reply with the given top-level fields (each followed by ", ") and opponents.
    /// </summary>
    private static string List(string fields, params string[] opponents)
    {
        // Here athletics carries only score and rank, with no medal or refresh cost. The fields
        // argument is spliced in before it.
        return "{\"actionResult\": {\"result\": 1}, " + fields + "\"athletics\": {\"score\": 250, \"order_num\": 5}, \"defianterList\": [" +
            string.Join(", ", opponents) + "]}";
    }

    private static string Label(string path)
    {
        return CityScreensStandIn.Label(path);
    }

    /// <summary>
    /// With the default list, row 2 holds the player's own name only once the sorted rows are in.
    /// If the wait times out, the assertion message is everything mStand has output.
    /// </summary>
    private void OpenArena()
    {
        ModuleManager.Show("Arena");
        Assert.True(Player.RunUntil(() => Label(Row + "2/nickName") == "青龙剑客"), mStand.Output.ToString());
    }

    [Fact]
    public void TheChallengeTabListsRefreshesChallengesAndCountsDownTo22()
    {
        OpenArena();

        // The empty slot is dropped and the best rank comes first; the player's row refreshes.
        Assert.Null(Player.Find(Row + "3"));
        Assert.Equal("朱雀仙子", Label(Row + "0/nickName"));
        Assert.Equal("[ffff00]排名:[-][00ff00]2[-]", Label(Row + "0/rank"));
        Assert.Equal("白虎刀客", Label(Row + "1/nickName"));
        Assert.Equal("800", Label(Row + "0/rewardNum0"));
        Assert.Equal("我的排名:[FFFF00]5[-]", Label("Modules/Arena/curRankNum"));
        Assert.Equal("耐力:30/30", Label("Modules/Arena/enduranceNum"));
        Assert.True(CityScreensStandIn.Shown(Row + "2/refreshBtn"));
        Assert.False(CityScreensStandIn.Shown(Row + "2/dareBtn"));
        Assert.Equal("消耗:[ffff00]10[-]", Label(Row + "2/consumeLabel"));

        // Refresh sits only on the player's own row. After the success popup the list is fetched a
        // second time.
        Player.Click(Row + "2/refreshBtn");
        Assert.True(Player.RunUntil(() => Label("Popups/LabelAlert/Label") == "刷新成功"));
        mStand.WaitFor("14-1 ", 2);

        // Row 0 is the rank-2 opponent after sorting. Challenging it sends its userid 22 and rank
        // 2, and the list is then fetched a third time.
        Player.Click(Row + "0/dareBtn");
        mStand.WaitFor("14-6 ");
        mStand.Got("14-6 {\"opponentid\":22,\"order_num\":2}");
        mStand.WaitFor("14-1 ", 3);

        // Past the server's ctime (none here) the label counts down to 22:00, one second a tick,
        // from the time the screen opened.
        Assert.True(Player.RunUntil(() => Label("Modules/Arena/getRewardTime") != "00:00:00"));
        // Before 22:00 the target is today's 22:00, otherwise tomorrow's. For example, at 21:30
        // the expected time left is 30 minutes. A minute of slack either way covers the gap
        // between the screen opening and this read.
        DateTime now = DateTime.Now;
        DateTime reward = now.Hour >= 22 ? now.Date.AddDays(1).AddHours(22) : now.Date.AddHours(22);
        TimeSpan left = TimeSpan.Parse(Label("Modules/Arena/getRewardTime"));
        Assert.InRange((reward - now - left).TotalSeconds, -60, 60);
    }

    /// <summary>
    /// The time left until the reward at 22:00 for a clock that stands at now plus seconds.
    /// </summary>
    private static TimeSpan LeftAt(double seconds)
    {
        // This uses the first test's rule with the clock moved ahead. For example, LeftAt(310) at
        // 21:58 targets a clock at 22:03:10, so the target becomes tomorrow's 22:00.
        DateTime then = DateTime.Now.AddSeconds(seconds);
        return (then.Hour >= 22 ? then.Date.AddDays(1).AddHours(22) : then.Date.AddHours(22)) - then;
    }

    [Fact]
    public void PastTheServerCooldownTheScreenAndTheRankRowCountDownFromTheTimeThatPassed()
    {
        // ctime 300 makes the screen start at 00:05:00. The 14-3 list needs a row so that row 0 on
        // the ranking tab has its own timer.
        mStand.Write("14-1.json", List("\"ctime\": 300, ", Opponent(1, "青龙剑客", 5)));
        mStand.Write("14-3.json", List("", Opponent(1, "青龙剑客", 5)));
        ModuleManager.Show("Arena");
        Assert.True(Player.RunUntil(() => Label("Modules/Arena/getRewardTime") == "00:05:00"));
        // The arena tab is clicked off before the ranking tab is clicked on.
        Player.Click("Modules/Arena/tabArena");
        Player.Click("Modules/Arena/tabRank");
        Assert.True(Player.RunUntil(() => Label(Row + "0/getRewardTime") != null));

        // Waiting 310 seconds passes the 300-second cooldown. After that, both labels must follow
        // the 22:00 countdown from the time that has passed.
        Player.Wait(310);

        Assert.InRange((LeftAt(310) - TimeSpan.Parse(Label("Modules/Arena/getRewardTime"))).TotalSeconds, -60, 60);
        Assert.InRange((LeftAt(310) - TimeSpan.Parse(Label(Row + "0/getRewardTime"))).TotalSeconds, -60, 60);
    }

    [Fact]
    public void ARefreshedListOfAnotherLengthShowsEveryChallenger()
    {
        OpenArena();

        // A two-entry list replaces the three rows. The player's row, rank 5 sorted after rank 2,
        // moves to index 1, and row 2 must be gone.
        mStand.Write("14-1.json", List("", Opponent(1, "青龙剑客", 5), Opponent(22, "朱雀仙子", 2)));
        Player.Click(Row + "2/refreshBtn");
        mStand.WaitFor("14-1 ", 2);
        Assert.True(Player.RunUntil(() => Label(Row + "1/nickName") == "青龙剑客" && Player.Find(Row + "2") == null));

        // A longer list must bring back row 2, here the rank-6 opponent.
        mStand.Write("14-1.json", List("", Opponent(1, "青龙剑客", 5), Opponent(22, "朱雀仙子", 2), Opponent(24, "玄武真人", 6)));
        Player.Click(Row + "1/refreshBtn");
        mStand.WaitFor("14-1 ", 3);
        Assert.True(Player.RunUntil(() => Label(Row + "2/nickName") == "玄武真人"));
    }

    [Fact]
    public void AChallengeNeedsTwoEnduranceAndARefusedFightReloadsTheList()
    {
        OpenArena();
        // With only 1 endurance, the challenge is stopped locally with an item alert and no 14-6
        // request is sent.
        GlobalModel.GetUser().endurace = 1;

        Player.Click(Row + "0/dareBtn");
        Assert.Equal("耐力不足", Label("Popups/ItemAlert/Message"));
        Assert.Equal(0, mStand.Count("14-6 "));

        GlobalModel.GetUser().endurace = 2;
        // A failed fight result carries msg, which the alert shows. The list is then reloaded with
        // a second 14-1.
        mStand.Write("14-6.json", "{\"actionResult\": {\"result\": 0, \"msg\": \"对手正在战斗中\"}}");
        Player.Click(Row + "1/dareBtn");
        Assert.True(Player.RunUntil(() => Label("Popups/Alert/Message") == "对手正在战斗中"));
        mStand.WaitFor("14-1 ", 2);
    }

    [Fact]
    public void AFailedChallengeListGoesBackToTheCity()
    {
        // When the very first list fails, the arena closes and Modules/Main returns, with the
        // server message shown in an alert.
        mStand.Write("14-1.json", "{\"actionResult\": {\"result\": 0, \"msg\": \"竞技场未开放\"}}");

        ModuleManager.Show("Arena");

        Assert.True(Player.RunUntil(() => Player.Find("Modules/Main") != null));
        Assert.Null(Player.Find("Modules/Arena"));
        Assert.Equal("竞技场未开放", Label("Popups/Alert/Message"));
    }
}
