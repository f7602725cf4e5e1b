using UnityEngine;
using Xunit;

/// <summary>
/// The guild dragon boss, entered from the guild's activity hall: its state, calling the dragon,
/// attacking it (9/42, a protobuf reply), the reward preview and the damage top ten.
/// </summary>
public class DragonBossBattleTests : ArmyGroupTestBase
{
    private const string DRAGON = "Modules/DragonBossBattle/";
    private const string ATTACK = DRAGON + "Attack/";

    // The dragon of XmlBoss row 1 (boss_id 15252): 3 attacks, 12345 of its 1000000 hp, second place.
    private const string INFO = """
        {"actionResult": {"result": 1}, "bossInfo": {"boss_id": 15252, "inspir_proc": 0, "ht_add": 10, "self_hurt": [3, 12345, 2],
         "max_boss_hp": 1000000, "consume": 10, "cold_time": 0, "auto_attack": 0, "reset_proc": 20}}
        """;

    public DragonBossBattleTests()
    {
        ArmyGroupModel.ShowType = 1;
        Reply(21, """{"actionResult": {"result": 1}, "dragonList": []}""");
        XmlModel.Parse("XmlBoss", "<XmlBoss><item id=\"1\" dragon_id=\"20001\" offer_need=\"500\" add_per=\"5\" damage_need=\"25000|500\"" +
            " damage_lv=\"9,1,1000|9,2,10\" price=\"0,0,10|0,0,20|0,0,30\"/></XmlBoss>");
        XmlModel.Parse("XmlHero", "<XmlHero><item id=\"20001\" name=\"青龙神\" quality=\"5\" halflen_img=\"longshen1\"/></XmlHero>");
    }

    private static string Label(string path)
    {
        GameObject go = Player.Find(path);
        return go == null ? null : go.GetComponent<UILabel>().text;
    }

    private void Enter()
    {
        OpenGuild();
        Click("FamilyCanvas/BuildCanvas/ScrollView/ListContent/Item3/buildBtn");
        Until(() => Player.Find(ROOT + "ArmyActivityWin/Form/TopCanvas/ScrollView/ListContent/Item1/ActivityIcon") != null);
        Click("ArmyActivityWin/Form/TopCanvas/ScrollView/ListContent/Item1/ActivityIcon");
        AwaitRequest(39);
    }

    [Fact]
    public void TheDragonIsCalledAttackedPreviewedAndRanked()
    {
        Reply(39, """{"actionResult": {"result": 0, "msg": "龙神尚未召唤"}}""");
        Enter();
        Until(() => Player.Find(DRAGON + "CallBtn") != null && Player.Find(DRAGON + "CallBtn").activeSelf);
        Assert.False(Player.Find(ATTACK).activeSelf);
        Assert.Contains("龙神尚未召唤", Player.Show());

        Reply(40, """{"result": 1}""");
        Reply(39, INFO);
        Player.Click(DRAGON + "CallBtn");
        AwaitRequest(40);
        Until(() => Label(ATTACK + "Label/LabelRank") == "伤害排名：2");
        Assert.False(Player.Find(DRAGON + "CallBtn").activeSelf);
        Assert.Equal("伤害加成：10%", Label(ATTACK + "Label/LabelBuff"));
        Assert.Equal("已攻击3次,共造成伤害12345(1.23%)", Label(ATTACK + "Label/LabelDangerDesc"));
        Assert.Equal("攻击", Label(ATTACK + "Button/BtnAttack"));
        Assert.Equal("10", Label(ATTACK + "BuffBtn/Gold/LabelGold"));
        Assert.Equal("longshen1", Player.Find(DRAGON + "Boss/Body").GetComponent<UITexture>().mainTexture.name);

        // The attack is answered with a BattleFightValue; an accepted one brings the state again.
        Reply(42, """{"$protobuf": "BattleFightValue", "actionResult": {"result": 1}, "win": 1, "silver": 300}""");
        Reply(39, INFO.Replace("[3, 12345, 2]", "[4, 20000, 1]").Replace("\"cold_time\": 0", "\"cold_time\": 30"));
        Player.Click(DRAGON + "Attack/Button/BtnAttack");
        AwaitRequest(42);
        Until(() => Label(ATTACK + "Label/LabelRank") == "伤害排名：1");
        Assert.Equal("已攻击4次,共造成伤害20000(2.00%)", Label(ATTACK + "Label/LabelDangerDesc"));
        Assert.Equal("00:30", Label(ATTACK + "Button/BtnAttack"));
        Player.Wait(1f);
        Assert.Equal("00:29", Label(ATTACK + "Button/BtnAttack"));

        Player.Click(DRAGON + "RewardBtn");
        Until(() => Player.Find(DRAGON + "Reward/Popup/ScrollView/DragonBossBattleRewardItemRenderer(Clone)/Grid/DragonBossLabel(Clone)/Label") != null);
        Assert.Equal("奖励预览", Label(DRAGON + "Reward/Popup/Tittle/Label"));
        Assert.Equal("青龙神", Label(DRAGON + "Reward/Popup/ScrollView/DragonBossBattleRewardItemRenderer(Clone)/Label"));
        Assert.Equal("[BCA672]每造成[-]2万[BCA672]点伤害可以转换为：",
            Label(DRAGON + "Reward/Popup/ScrollView/DragonBossBattleRewardItemRenderer(Clone)/Grid/DragonBossLabel(Clone)/Label"));
        Player.Click(DRAGON + "Reward/Popup/BtnPanel/CloseBtn");
        Assert.False(Player.Find(DRAGON + "Reward").activeSelf);

        Reply(46, """
            {"actionResult": {"result": 1}, "listvo": [
              {"user_id": 1001, "nickname": "龙傲天", "family_name": "青龙帮", "level": 40, "hurt_hp": 20000},
              {"user_id": 1002, "nickname": "叶良辰", "family_name": "青龙帮", "level": 35, "hurt_hp": 15000}]}
            """);
        Player.Click(DRAGON + "TopTenBtn");
        Until(() => Label(DRAGON + "TopTen/pnlDanger/Item1/lblName") == "叶良辰[FFFF66][青龙帮]");
        Assert.Equal("龙傲天[FFFF66][青龙帮]", Label(DRAGON + "TopTen/pnlDanger/Item0/lblName"));
        Assert.Equal("2", Label(DRAGON + "TopTen/pnlDanger/Item1/lblRank"));
    }

    [Fact]
    public void ADeadPlayerWaitsOrRevivesBeforeAttacking()
    {
        Reply(39, INFO.Replace("\"cold_time\": 0", "\"cold_time\": 30"));
        Enter();
        Until(() => Label(ATTACK + "Button/BtnAttack") == "00:30");
        Player.Click(DRAGON + "Attack/Button/BtnAttack");
        Assert.True(Player.RunUntil(() => Player.Show().Contains("主人您已阵亡，请等候复活时间")));
        Assert.Equal(0, Count(42));

        Reply(43, """{"result": 1}""");
        Player.Wait(1f);
        Player.Click(DRAGON + "Attack/Button/BtnRevive");
        AwaitRequest(43);
        Until(() => Label(ATTACK + "Button/BtnAttack") == "攻击");
        Assert.Equal("30", Label(ATTACK + "Button/BtnRevive/LabelGold"));
    }

    [Fact]
    public void ARefusedAttackShowsWhyAndBringsNoState()
    {
        Reply(39, INFO);
        Enter();
        Until(() => Label(ATTACK + "Label/LabelRank") == "伤害排名：2");
        Reply(42, """{"$protobuf": "BattleFightValue", "actionResult": {"result": 0, "msg": "龙神已离去"}}""");
        Player.Click(DRAGON + "Attack/Button/BtnAttack");
        AwaitRequest(42);
        Assert.True(Player.RunUntil(() => Player.Show().Contains("龙神已离去")));
        Player.Frames(10);
        Assert.Equal(1, Count(39));
    }
}
