/*
 * UI test of selling free stones from the Sell view. The rows list free stones only, lowest first,
 * and inserted ones are left out. Ticking rows updates the selected count and total price. The 3-5
 * reply carries a push for dest 31, cmd 12 that rewrites the sold stones, after which their rows
 * go away.
 */
using UnityEngine;
using Xunit;

public class TacticsSaleTests : IDisposable
{
    private const string SELL = "Modules/Tactics/Sell/";
    private const string ROWS = SELL + "ScrollView/Layout/";

    private readonly TacticsStandIn mWorld = new TacticsStandIn();

    public void Dispose()
    {
        mWorld.Dispose();
    }

    [Fact]
    public void TheTickedFreeStonesAreSoldAndLeaveTheList()
    {
        mWorld.AddStones();
        mWorld.Write("3-5.json", "{\"$push\": [{\"dest\": 31, \"cmd\": 12, \"body\": {\"stoneList\": [" + TacticsStandIn.StoneJson(36, 5003, 1, 0, 0, 300) + ", " +
            TacticsStandIn.StoneJson(33, 5001, 2, 0, 0, 800) + "]}}], \"$reply\": {\"result\": 1}}");
        mWorld.Open();
        Player.Click("Modules/Tactics/Menu/TabStone");
        Player.Click("Modules/Tactics/Menu/BtnSell");
        // The free stones, lowest first; the inserted 31 is not for sale.
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(ROWS + "Item3/Name") == "青龙石"));
        // Four free stones make four rows, Item0 to Item3.
        Assert.Null(Player.Find(ROWS + "Item4"));
        Assert.Equal("80", TacticsStandIn.Label(ROWS + "Item0/Price"));
        Player.Click(SELL + "Bottom/Sell");
        // Sell with nothing ticked only shows an alert.
        Assert.Equal("还没有选择需要出售的符石", TacticsStandIn.Label("Popups/LabelAlert/Label"));

        Player.Click(ROWS + "Item0/CheckBox");
        Player.Click(ROWS + "Item3/CheckBox");
        Assert.Equal("2", TacticsStandIn.Label(SELL + "Bottom/Select/Label"));
        // 130 is Item0's 80 plus 50 for Item3.
        Assert.Equal("130", TacticsStandIn.Label(SELL + "Bottom/Price/Label"));
        // Lets 2.1 seconds pass before Sell is clicked a second time.
        Player.Wait(2.1f);
        Player.Click(SELL + "Bottom/Sell");
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label("Popups/LabelAlert/Label") == "出售成功"));
        // Each sold stone appears as "etid:count|", with a trailing bar, after a fixed bid.
        Assert.Contains("3-5 {\"bid\":14,\"istr\":\"36:1|33:1|\"}", mWorld.Requests());
        Assert.True(Player.RunUntil(() => Player.Find(ROWS + "Item2") == null));
        Assert.Equal("朱雀石", TacticsStandIn.Label(ROWS + "Item1/Name"));
        Assert.Equal("0", TacticsStandIn.Label(SELL + "Bottom/Select/Label"));
        Assert.Equal("0", TacticsStandIn.Label(SELL + "Bottom/Price/Label"));
    }
}
