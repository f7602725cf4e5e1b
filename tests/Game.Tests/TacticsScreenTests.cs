/*
 * UI test of the tab menu: each tab shows only its own view. BtnSell appears only on the stone
 * tab, and the Sell view replaces both the menu and the stone view.
 */
using UnityEngine;
using Xunit;

public class TacticsScreenTests : IDisposable
{
    private readonly TacticsStandIn mWorld = new TacticsStandIn();

    public void Dispose()
    {
        mWorld.Dispose();
    }

    [Fact]
    public void TheTabsSwitchTheViewsAndSellReplacesTheMenuAndTheStones()
    {
        // After Open, the Check view is shown and every other view, and BtnSell, is hidden.
        mWorld.Open();
        Assert.True(TacticsStandIn.Shown("Modules/Tactics/Check"));
        Assert.False(TacticsStandIn.Shown("Modules/Tactics/Machine"));
        Assert.False(TacticsStandIn.Shown("Modules/Tactics/Stone"));
        Assert.False(TacticsStandIn.Shown("Modules/Tactics/Sell"));
        Assert.False(TacticsStandIn.Shown("Modules/Tactics/Menu/BtnSell"));

        Player.Click("Modules/Tactics/Menu/TabMachine");
        Assert.True(TacticsStandIn.Shown("Modules/Tactics/Machine"));
        Assert.False(TacticsStandIn.Shown("Modules/Tactics/Check"));
        Assert.False(TacticsStandIn.Shown("Modules/Tactics/Menu/BtnSell"));

        Player.Click("Modules/Tactics/Menu/TabStone");
        Assert.True(TacticsStandIn.Shown("Modules/Tactics/Stone"));
        Assert.False(TacticsStandIn.Shown("Modules/Tactics/Machine"));
        Assert.True(TacticsStandIn.Shown("Modules/Tactics/Menu/BtnSell"));

        // Sell hides the whole menu, not just the tabs.
        Player.Click("Modules/Tactics/Menu/BtnSell");
        Assert.True(TacticsStandIn.Shown("Modules/Tactics/Sell"));
        Assert.False(TacticsStandIn.Shown("Modules/Tactics/Menu"));
        Assert.False(TacticsStandIn.Shown("Modules/Tactics/Stone"));
    }
}
