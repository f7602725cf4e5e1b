/*
 * Reaches the storehouse through the leader's management menu (second button of cmd 22) and tests
 * sharing against cmd 18's two items. cmd 19 confirms a share and cmd 20 returns the log. Picking
 * an amount moves it from a storehouse row into the pick list, and giving a pick back returns it,
 * so the rows hold what is left. The amount popup caps input at the row's count and resets to 0
 * after a confirm. The member rows reuse the roster reply, and the permission and contribution
 * checks run when the allocation button is clicked.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The storehouse from the management buttons: sharing items to a member with the amount popup and
/// its cap, the sharing rules, and the sharing log.
/// </summary>
public class ArmyGroupWarehouseTests : ArmyGroupTestBase
{
    /// <summary>
    /// Prefixes for the storehouse member rows, the items offered beside a chosen member, the picks
    /// made for that member, and the amount popup's form.
    /// </summary>
    private const string MEMBERS = "ArmyWarehouse/WarehouseCanvas/ScrollView/ListContent/";
    private const string ITEMS = "ArmyWarehouse/AllocationCanvas/AllRewardCanvas/ScrollView/ListContent/";
    private const string PICKS = "ArmyWarehouse/AllocationCanvas/BomCanvas/ScrollView/ListContent/";
    private const string AMOUNT = "ArmyWarehouse/AssignedAmountWin/From/";

    public ArmyGroupWarehouseTests()
    {
        // Item 40001 has 5 and 40002 has 2; these counts are the caps the amount popup enforces.
        Reply(18, """
            {"actionResult": {"result": 1}, "warehouse": {"itemListVO": [{"id": 40001, "num": 5, "bid": 6, "ctype": "item_consume"}, {"id": 40002, "num": 2, "bid": 6, "ctype": "item_consume"}]}}
            """);
        Reply(19, """{"actionResult": {"result": 1}}""");
    }

    private void OpenWarehouse()
    {
        OpenGuild();
        // The own row's button becomes the management button only after cmd 6 renders, so the test
        // waits on its label before clicking.
        UntilText("FamilyCanvas/MemberCanvas/ScrollView/ListContent/Item0/BlueButton/Label", "帮务");
        Click("FamilyCanvas/MemberCanvas/ScrollView/ListContent/Item0/BlueButton");
        // The menu rows come from cmd 22, so the second button exists only after that reply.
        Until(() => Player.Find(ROOT + "ManageCanvas/ListContent/Item1/button") != null);
        Click("ManageCanvas/ListContent/Item1/button");
        AwaitRequest(18);
        UntilText(MEMBERS + "Item1/LeftTopCanvas/Name", "叶良辰");
    }

    [Fact]
    public void TheLeaderSharesCappedAmountsToAMemberAndTheStorehouseReloads()
    {
        OpenWarehouse();
        // These rows carry the roster data from cmd 6 for member 1002: place 2 and contribute 600.
        Assert.Equal("副帮主", Text(MEMBERS + "Item1/ProfessionLabel"));
        Assert.Equal("600", Text(MEMBERS + "Item1/TotalDedicationLabel/ToralNum"));

        // 600 clears the 500 contribution needed, so allocation opens and replaces the member
        // list.
        Click(MEMBERS + "Item1/AllocationBtn");
        Assert.True(Shown("ArmyWarehouse/AllocationCanvas"));
        Assert.False(Shown("ArmyWarehouse/WarehouseCanvas"));
        Until(() => Player.Find(ROOT + ITEMS + "Item1/AddBtn") != null);

        Click(ITEMS + "Item0/AddBtn");
        Assert.True(Shown("ArmyWarehouse/AssignedAmountWin"));
        // Typing 99 is clamped to 5, the row's count.
        Player.Type(ROOT + AMOUNT + "Canvas/Input", "99");
        Assert.Equal("5", Find(AMOUNT + "Canvas/Input").GetComponents<UIInput>()[0].value);
        Click(AMOUNT + "DefineBtn");
        Assert.False(Shown("ArmyWarehouse/AssignedAmountWin"));
        // Confirming closes the popup and resets its input to 0, so the next popup starts empty.
        Assert.Equal("0", Find(AMOUNT + "Canvas/Input").GetComponents<UIInput>()[0].value);

        // An amount typed and closed away is not sent for the next item.
        Click(ITEMS + "Item1/AddBtn");
        Player.Type(ROOT + AMOUNT + "Canvas/Input", "2");
        Click(AMOUNT + "CloseBtn");
        // Item0 was emptied by the first pick and the input is back at 0, so this confirm adds
        // nothing and only one pick row remains.
        Click(ITEMS + "Item0/AddBtn");
        Click(AMOUNT + "DefineBtn");
        Player.Frames(2);
        Assert.Null(Player.Find(ROOT + PICKS + "Item1"));

        Click(ITEMS + "Item1/AddBtn");
        Player.Type(ROOT + AMOUNT + "Canvas/Input", "1");
        Click(AMOUNT + "DefineBtn");
        Player.Frames(2);
        // Confirming 1 of the second item adds a second pick row.
        Assert.NotNull(Player.Find(ROOT + PICKS + "Item1"));

        // A pick given back returns its amount to the storehouse row.
        Click(PICKS + "Item1");
        Player.Frames(2);
        Assert.Null(Player.Find(ROOT + PICKS + "Item1"));
        // Counts are read from the component's Data: 40001 stays at 0 after its pick of 5, and
        // 40002 is back at 2 once its pick of 1 is given back.
        List<ResourceValue> items = ((FamilyWarehouseValue)Find("ArmyWarehouse").GetComponents<ArmyWarehouse>()[0].Data).itemListVO;
        Assert.Equal(0, items[0].num);
        Assert.Equal(2, items[1].num);

        Click("ArmyWarehouse/AllocationCanvas/SureBtn");
        // Only the remaining pick is sent, encoded as id:num, with the chosen member's user_id as
        // to_userid.
        AwaitRequest(19, "\"reward_str\":\"40001:5\"");
        Assert.Contains(mServer.Log, e => e.StartsWith("9-19 ") && e.Contains("\"to_userid\":1002"));
        // A successful share re-requests cmd 18, bringing the count to 2, and the view returns to
        // the member list.
        Until(() => Count(18) == 2);
        Until(() => Shown("ArmyWarehouse/WarehouseCanvas"));
    }

    [Fact]
    public void OnlyTheLeaderSharesAndOnlyToMembersWhoContributedEnough()
    {
        OpenWarehouse();
        // Member 1003 has 100 contribution, below the 500 needed, so a message is shown and
        // allocation stays closed.
        Click(MEMBERS + "Item2/AllocationBtn");
        Assert.Contains("总贡献值达到500的成员才能获得奖励分配。", Player.Show());
        Assert.False(Shown("ArmyWarehouse/AllocationCanvas"));

        // Demoting the player to deputy after opening shows the permission is read at click time.
        // Member 1002 would pass the contribution check, so this refusal comes from the place.
        mUser.family_place = 2;
        Click(MEMBERS + "Item1/AllocationBtn");
        Assert.Contains("只有帮主有分配权限！", Player.Show());
        Assert.False(Shown("ArmyWarehouse/AllocationCanvas"));
    }

    [Fact]
    public void TheSharingLogListsWhatTheLeaderGave()
    {
        Reply(20, """
            {"actionResult": {"result": 1}, "logList": [
              {"timestr": "2024-05-01 12:00", "nickname": "叶良辰", "reward": [{"id": 40001, "num": 5, "bid": 6, "ctype": "item_consume"}, {"id": 40002, "num": 1, "bid": 6, "ctype": "item_consume"}]}]}
            """);
        OpenWarehouse();
        Click("ArmyWarehouse/WarehouseCanvas/AllocationLogBtn");
        AwaitRequest(20);
        string row = "ArmyWarehouse/AllocationLogWin/From/Canvas/ScrollView/ListContent/Item0/From/";
        // The info label wraps the fixed text in one color tag and the member's nickname in a
        // second.
        UntilText(row + "InfoLabel", "[FFFF00]帮主分配给[FF9900]叶良辰[-][-]");
        Assert.Equal("2024-05-01 12:00", Text(row + "TimeLabel"));
        // The reward panel holds one child per reward entry of the log row, two here.
        Assert.Equal(2, Find(row + "RewardPanel").transform.childCount);

        Click("ArmyWarehouse/AllocationLogWin/From/CloseBtn");
        Assert.False(Shown("ArmyWarehouse/AllocationLogWin"));
    }
}
