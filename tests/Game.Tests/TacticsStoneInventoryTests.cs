/*
 * Checks the stone tab of the tactics screen against the five stones from AddStones: the rows of
 * each type, their levels, attribute lines and the inserted flag. Each test gets its own fixture,
 * disposed afterwards.
 */
using UnityEngine;
using Xunit;

public class TacticsStoneInventoryTests : IDisposable
{
    /// <summary>
    /// Rows are addressed as ItemN under this prefix, N counting from 0 in list order.
    /// </summary>
    private const string ROWS = "Modules/Tactics/Stone/ScrollView/Layout/";

    private readonly TacticsStandIn mWorld = new TacticsStandIn();

    public void Dispose()
    {
        mWorld.Dispose();
    }

    [Fact]
    public void TheStoneTabListsTheStonesOfTheChosenType()
    {
        // Stones are added before the tab is clicked so the model already holds them when the rows
        // are built.
        mWorld.AddStones();
        mWorld.Open();
        Player.Click("Modules/Tactics/Menu/TabStone");
        // Type 1 first: the higher level first, the inserted stone flagged.
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(ROWS + "Item1/Level/Label") == "+1"), Player.Show("Modules/Tactics/Stone"));
        Assert.Equal("+2", TacticsStandIn.Label(ROWS + "Item0/Level/Label"));
        Assert.Equal("青龙石", TacticsStandIn.Label(ROWS + "Item0/Name"));
        // Stone 33 has value 800, shown as 800/10 = 80.
        Assert.Equal("气血: +80", TacticsStandIn.Label(ROWS + "Item0/Attribute/Label1"));
        Assert.False(TacticsStandIn.Shown(ROWS + "Item0/Flag"));
        // Only stone 31 has a nonzero suit, and it is the row with the flag.
        Assert.True(TacticsStandIn.Shown(ROWS + "Item1/Flag"));

        Player.Click("Modules/Tactics/Stone/Menu/Type3");
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(ROWS + "Item2/Name") == "朱雀石"));
        Assert.Equal("攻击: +30", TacticsStandIn.Label(ROWS + "Item0/Attribute/Label1"));
        // Type 3 holds just the three 朱雀石 (34 to 36), so the rows stop at Item2.
        Assert.Null(Player.Find(ROWS + "Item3"));
    }
}
