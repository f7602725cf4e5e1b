/*
 * UI test that identifies a stone already inserted in slot 1 of the active formation's machine.
 * The 31-8 reply returns the stone with new values, and its is_can field changed to 0. The flow
 * goes from the stone details popup to the identify window, which replaces the popup. The window
 * then updates its attribute label and hides the Tips row once the reply arrives.
 */
using UnityEngine;
using Xunit;

public class TacticsIdentifyTests : IDisposable
{
    private const string MACHINE = "Modules/Tactics/Machine/";
    private const string IDENTIFY = MACHINE + "TacticsStoneIdentify(Clone)/";

    private readonly TacticsStandIn mWorld = new TacticsStandIn();

    public void Dispose()
    {
        mWorld.Dispose();
    }

    [Fact]
    public void IdentifyingAnInsertedStoneShowsItsNewAttributes()
    {
        mWorld.AddStones();
        mWorld.Write("31-8.json", "{\"actionResult\": {\"result\": 1}, \"stoneList\": [" + TacticsStandIn.StoneJson(31, 5001, 1, 11, 1, 1900).Replace("\"is_can\": 1", "\"is_can\": 0") + "]}");
        mWorld.Open();
        Player.Click("Modules/Tactics/Menu/TabMachine");
        // The machine view is ready once its top name shows the active formation.
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(MACHINE + "Top/Attribute/Name") == "天覆阵"));

        // The filled slot 1 opens the stone's details, and Identify the identify window.
        Player.Click(MACHINE + "Bottom/Stone/Part1");
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(MACHINE + "TacticsStonePopup(Clone)/Name") == "青龙石"));
        Assert.Equal("气血+150 [00ff00](最大200)[-]", TacticsStandIn.Label(MACHINE + "TacticsStonePopup(Clone)/Attribute"));
        Player.Click(MACHINE + "TacticsStonePopup(Clone)/Identify");
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(IDENTIFY + "Name/Label") == "青龙石"));
        // Opening the identify window hides the stone details popup.
        Assert.False(TacticsStandIn.Shown(MACHINE + "TacticsStonePopup(Clone)"));
        Assert.Equal("消耗:[00ff00]鉴定符x1[-]", TacticsStandIn.Label(IDENTIFY + "Cost/Label"));
        // An owned count of 0 does not stop the request: the click below still sends 31-8.
        Assert.Equal("当前拥有:0", TacticsStandIn.Label(IDENTIFY + "Cost/Have"));
        Assert.True(TacticsStandIn.Shown(IDENTIFY + "Attribute/Tips"));

        Player.Click(IDENTIFY + "Identify");
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(IDENTIFY + "Attribute/Label") == "气血+190 [00ff00](最大200)[-]"));
        // The request body holds only the stone's etid.
        Assert.Contains("31-8 {\"etid\":31}", mWorld.Requests());
        Assert.False(TacticsStandIn.Shown(IDENTIFY + "Attribute/Tips"));
    }
}
