/*
 * Drives the guild module with canned dest 9 replies and checks both what the screen renders and
 * which requests reach the server log. The first test clears family_place, so the module opens the
 * paged apply list (cmd 2). It then applies (cmd 3), cancels (cmd 4) and loads a second page. The
 * second test stays as leader, opens the management menu (cmd 22) from the own row's button, and
 * approves (cmd 9) or refuses (cmd 10) rows of the audit list (cmd 8). Each Reply is written
 * before the click whose request it answers.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The guild list of a player without a guild (apply, cancel, load more), and a leader reviewing the
/// join requests through the management buttons.
/// </summary>
public class ArmyGroupListTests : ArmyGroupTestBase
{
    private const string LIST = "ApplyCanvas/ScrollView/ListContent/";

    [Fact]
    public void TheListAppliesCancelsAndLoadsMore()
    {
        // Zero places the player outside any guild, so opening the module requests page 1 of cmd 2
        // and shows the apply list instead of the roster.
        mUser.family_place = 0;
        Reply(2, """
            {"actionResult": {"result": 1}, "have_more": 1, "familyList": [
              {"family_id": 7, "family_name": "青龙帮", "level": 5, "owner_name": "龙傲天", "own_lv": 40, "cur_player": 18, "max_player": 30, "outside_desc": "欢迎加入", "have_apply": 0},
              {"family_id": 8, "family_name": "白虎堂", "level": 3, "owner_name": "叶良辰", "own_lv": 35, "cur_player": 9, "max_player": 20, "outside_desc": "只收高手", "have_apply": 1}]}
            """);
        Reply(3, """{"actionResult": {"result": 1}}""");
        Reply(4, """{"actionResult": {"result": 1}}""");
        Open();
        AwaitRequest(2, "\"page\":1");

        UntilText(LIST + "Item0/Title/NameLabel", "青龙帮");
        // The rank label is the row's 1-based position, not the guild level: Item0 shows 1, Item1
        // shows 2, and page-2 rows carry on the count.
        Assert.Equal("1", Text(LIST + "Item0/Title/RankBg/Label"));
        // Lv. is taken from own_lv (40), not from level (5); MemberNum is cur_player/max_player,
        // here 18/30.
        Assert.Equal("Lv.40", Text(LIST + "Item0/ArmyChiefLv"));
        Assert.Equal("18/30", Text(LIST + "Item0/MemberNum"));
        Assert.Equal("2", Text(LIST + "Item1/Title/RankBg/Label"));
        // have_apply 1 starts this row on the cancel text instead of the apply text.
        Assert.Equal("取消申请", Text(LIST + "Item1/ApplyBtn/Label"));
        // Every row carries a MoreBackground child, but it is active only on the row after the
        // last family while have_more is 1.
        Assert.False(Shown(LIST + "Item0/MoreBackground"));
        Assert.True(Shown(LIST + "Item2/MoreBackground"));

        // Apply and cancel each send the row's family_id, and the label flips only after the reply
        // arrives, so UntilText waits instead of asserting at once.
        Click(LIST + "Item0/ApplyBtn");
        AwaitRequest(3, "\"family_id\":7");
        UntilText(LIST + "Item0/ApplyBtn/Label", "取消申请");
        Click(LIST + "Item1/ApplyBtn");
        AwaitRequest(4, "\"family_id\":8");
        UntilText(LIST + "Item1/ApplyBtn/Label", "申请");

        // Overwrites the cmd 2 answer so that the load-more click gets page 2 with have_more 0.
        Reply(2, """
            {"actionResult": {"result": 1}, "have_more": 0, "familyList": [
              {"family_id": 9, "family_name": "朱雀门", "level": 1, "owner_name": "赵日天", "own_lv": 20, "cur_player": 1, "max_player": 10, "outside_desc": "", "have_apply": 0}]}
            """);
        Click(LIST + "Item2/MoreBackground");
        AwaitRequest(2, "\"page\":2");
        // The page-2 family is appended as Item2, taking the more row's place, and does not
        // replace the first page.
        UntilText(LIST + "Item2/Title/NameLabel", "朱雀门");
        Assert.Equal("3", Text(LIST + "Item2/Title/RankBg/Label"));
        // With have_more 0 no row shows the more button, and the list ends at three rows.
        Assert.False(Shown(LIST + "Item2/MoreBackground"));
        Assert.Null(Player.Find(ROOT + LIST + "Item3"));
    }

    [Fact]
    public void TheLeaderReviewsJoinRequestsFromTheManagementButtons()
    {
        Reply(8, """
            {"actionResult": {"result": 1}, "auditList": [
              {"user_id": 2001, "nickname": "萧炎", "level": 30, "btscore": 30000, "order_num": 88, "hero_id": 10004},
              {"user_id": 2002, "nickname": "林动", "level": 28, "btscore": 27000, "order_num": 120, "hero_id": 10005}]}
            """);
        Reply(9, """{"actionResult": {"result": 1}}""");
        Reply(10, """{"actionResult": {"result": 1}}""");
        // family_place stays 1, so the module opens the roster (cmd 6), where the own row's button
        // carries the management text.
        Open();
        AwaitRequest(6);
        UntilText("FamilyCanvas/MemberCanvas/ScrollView/ListContent/Item0/BlueButton/Label", "帮务");

        Click("FamilyCanvas/MemberCanvas/ScrollView/ListContent/Item0/BlueButton");
        AwaitRequest(22);
        // The menu follows cmd 22's buttonList in order, and its first entry (ctype 1) opens the
        // join review.
        UntilText("ManageCanvas/ListContent/Item0/buttonName", "入帮审核");
        Assert.Equal("帮派仓库", Text("ManageCanvas/ListContent/Item1/buttonName"));

        Click("ManageCanvas/ListContent/Item0/button");
        AwaitRequest(8);
        Assert.False(Shown("ManageCanvas"));
        UntilText("AuditCanvas/ScrollView/ListContent/Item0/LeftTopCanvas/Name", "萧炎");
        Assert.Equal("Lv.28", Text("AuditCanvas/ScrollView/ListContent/Item1/LeftTopCanvas/LvLabel"));
        // RankNum shows order_num (88), while LvLabel prefixes level with Lv.
        Assert.Equal("88", Text("AuditCanvas/ScrollView/ListContent/Item0/AthleticsRankLabel/RankNum"));

        Click("AuditCanvas/ScrollView/ListContent/Item0/AgreeButton");
        // apply_id carries the row's user_id, and a single agree is sent with is_batch 0.
        AwaitRequest(9, "\"apply_id\":2001");
        Assert.Contains(mServer.Log, e => e.StartsWith("9-9 ") && e.Contains("\"is_batch\":0"));
        Click("AuditCanvas/ScrollView/ListContent/Item1/RefusalButton");
        AwaitRequest(10, "\"apply_id\":2002");
        // Three cmd 8 requests means one fetch on opening plus one more after each of the two
        // decisions.
        Until(() => Count(8) == 3);
    }
}
