using UnityEngine;
using Xunit;

/// <summary>
/// The world boss: entered from the activity hall, its countdown strip, the attack, the damage top ten
/// and the rewards pushed when the boss falls.
/// </summary>
public class BossBattleTests : IDisposable
{
    private const string BOSS = "Modules/BossBattle/";
    private const string TOP = BOSS + "DangerPopup/pnlDanger/";

    private readonly CityScreensStandIn mStand = new CityScreensStandIn();

    public BossBattleTests()
    {
        GlobalModel.GetUser().level = 30;
        mStand.Write("17-1.json", """
            {"actionResult": {"result": 1},
             "bossInfo": {"last_win_name": {"kname": "叶良辰"}, "time_list": "12:00-12:30", "left_time": 3725}}
            """);
    }

    public void Dispose()
    {
        mStand.Dispose();
    }

    private void Enter()
    {
        ModuleManager.Show("Activity");
        Assert.True(Player.RunUntil(() => Player.Find("Modules/Activity/scrollView/Item4") != null));
        Player.Click("Modules/Activity/scrollView/Item4");
        mStand.WaitFor("17-1 ");
    }

    [Fact]
    public void TheBossIsEnteredCountedDownAttackedRankedAndItsRewardsArrive()
    {
        Enter();
        Assert.Null(Player.Find("Modules/Activity"));
        Assert.True(Player.RunUntil(() => CityScreensStandIn.Label(BOSS + "TimeKiller/lblNextTime") == "下次开启时间：01:02:05"));
        Assert.Equal("上轮击杀：叶良辰", CityScreensStandIn.Label(BOSS + "TimeKiller/lblKiller"));
        Assert.Equal("开启时间：12:00-12:30", CityScreensStandIn.Label(BOSS + "TimeKiller/lblTime"));
        Player.Wait(1f);
        Assert.Equal("下次开启时间：01:02:04", CityScreensStandIn.Label(BOSS + "TimeKiller/lblNextTime"));

        // The attack goes through BattleModel; once the server takes it the status comes again.
        mStand.Write("17-4.json", """{"actionResult": {"result": 1}}""");
        mStand.Write("17-1.json", """
            {"actionResult": {"result": 1}, "bossInfo": {"last_win_name": {"kname": "叶良辰"}, "time_list": "12:00-12:30", "left_time": 60}}
            """);
        Player.Click(BOSS + "AttackBtn");
        mStand.WaitFor("17-1 ", 2);
        Assert.True(Player.RunUntil(() => CityScreensStandIn.Label(BOSS + "TimeKiller/lblNextTime") == "下次开启时间：00:01:00"));
        mStand.Got("17-4 {}");

        mStand.Write("17-8.json", """
            {"actionResult": {"result": 1}, "listvo": [
              {"user_id": 2, "nickname": "叶良辰", "family_name": "白虎堂", "level": 40, "hurt_hp": 50000},
              {"user_id": 1, "nickname": "青龙剑客", "family_name": "", "level": 30, "hurt_hp": 30000}]}
            """);
        Assert.False(CityScreensStandIn.Shown(BOSS + "DangerPopup"));
        Player.Click(BOSS + "TopTenBtn");
        Assert.True(Player.RunUntil(() => CityScreensStandIn.Label(TOP + "Item1/lblName") == "青龙剑客"));
        Assert.Equal("叶良辰[FFFF66][白虎堂]", CityScreensStandIn.Label(TOP + "Item0/lblName"));
        Assert.Equal("[7b3d08]造成伤害总量：[-][009900]50000", CityScreensStandIn.Label(TOP + "Item0/lblDanger"));
        Assert.Equal("1", CityScreensStandIn.Label(TOP + "Item0/lblRank"));
        Assert.Equal("2", CityScreensStandIn.Label(TOP + "Item1/lblRank"));
        Player.Click(BOSS + "DangerPopup/btnClose");
        Assert.False(CityScreensStandIn.Shown(BOSS + "DangerPopup"));

        mStand.Server.Push(100, 105, new ASObject
        {
            { "kill_name", "叶良辰" }, { "hurt_hp", 30000 }, { "order_num", 2 },
            { "reward", new object[] { new ASObject { { "bid", 9 }, { "id", 1 }, { "num", 5000 }, { "ctype", "silver" } } } },
        });
        Assert.True(Player.RunUntil(() => Player.Find("Popups/RewardPopup/ScrollView/ListContent/Item0") != null));
        Assert.Equal("获得奖励", CityScreensStandIn.Label("Popups/RewardPopup/Title"));
    }

    [Fact]
    public void ARefusedAttackShowsWhyAndAsksNoStatus()
    {
        Enter();
        mStand.Write("17-4.json", """{"actionResult": {"result": 0, "msg": "Boss尚未出现"}}""");
        Player.Click(BOSS + "AttackBtn");
        mStand.WaitFor("17-4 ");
        Assert.True(Player.RunUntil(() => Player.Show().Contains("Boss尚未出现")));
        Player.Frames(10);
        Assert.Equal(1, mStand.Count("17-1 "));
    }

    [Fact]
    public void TheTopTenOpenedAgainShowsTheNewRanking()
    {
        Enter();
        mStand.Write("17-8.json", """{"actionResult": {"result": 1}, "listvo": [{"user_id": 2, "nickname": "叶良辰", "family_name": "", "hurt_hp": 50000}]}""");
        Player.Click(BOSS + "TopTenBtn");
        Assert.True(Player.RunUntil(() => CityScreensStandIn.Label(TOP + "Item0/lblName") == "叶良辰"));
        Player.Click(BOSS + "DangerPopup/btnClose");

        mStand.Write("17-8.json", """{"actionResult": {"result": 1}, "listvo": [{"user_id": 3, "nickname": "赵日天", "family_name": "", "hurt_hp": 90000}]}""");
        Player.Click(BOSS + "TopTenBtn");
        Assert.True(Player.RunUntil(() => CityScreensStandIn.Label(TOP + "Item0/lblName") == "赵日天"));
        Assert.True(CityScreensStandIn.Shown(BOSS + "DangerPopup"));
    }
}
