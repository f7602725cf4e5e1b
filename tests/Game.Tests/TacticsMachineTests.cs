/*
 * UI test of inserting a free stone into the active formation's machine. Slot icons show the
 * state: an empty slot is drawn at alpha 0.005, a filled one at 1. Once the inserted count reaches
 * a set tier, the sprites switch to their "a" names and that tier's line turns green. The 31-7
 * reply returns the inserted stone.
 */
using UnityEngine;
using Xunit;

public class TacticsMachineTests : IDisposable
{
    private const string MACHINE = "Modules/Tactics/Machine/";

    private readonly TacticsStandIn mWorld = new TacticsStandIn();

    public void Dispose()
    {
        mWorld.Dispose();
    }

    /// <summary>
    /// Icon sprite of slot Part&lt;type&gt; in the machine's bottom stone row.
    /// </summary>
    private static UISprite Slot(int type)
    {
        return Player.Find(MACHINE + "Bottom/Stone/Part" + type + "/icon").GetComponent<UISprite>();
    }

    [Fact]
    public void AStoneGoesIntoAnEmptySlotOfTheTierAndTheSetBonusIsReached()
    {
        mWorld.AddStones();
        mWorld.Write("31-7.json", "{\"actionResult\": {\"result\": 1}, \"stoneList\": [" + TacticsStandIn.StoneJson(34, 5003, 1, 11, 1, 300) + "]}");
        mWorld.Open();
        Player.Click("Modules/Tactics/Menu/TabMachine");
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(MACHINE + "Top/Attribute/Name") == "天覆阵"), Player.Show(MACHINE));
        Assert.Equal("+3", TacticsStandIn.Label(MACHINE + "Top/Attribute/Level"));
        Assert.Equal("fs_1", Slot(1).spriteName);
        // An empty slot is drawn nearly invisible, not hidden.
        Assert.Equal(0.005f, Slot(3).alpha);
        Assert.Equal("2件：气血+100\n6件：攻击+50", TacticsStandIn.Label(MACHINE + "Bottom/Attribute/Label"));

        // The next tier stays shut while this one is not full.
        Player.Click(MACHINE + "Bottom/Menu/Level21");
        // A click on a later tier while the current one has empty slots only shows this alert. The
        // Level11 toggle stays selected.
        Assert.Equal("需要镶嵌满上一重符石", TacticsStandIn.Label("Popups/LabelAlert/Label"));
        Assert.True(Player.Find(MACHINE + "Bottom/Menu/Level11").GetComponent<UIToggle>().value);

        // The empty slot 3 lists the free 朱雀石 of tier 11; Insert sends the first.
        Player.Click(MACHINE + "Bottom/Stone/Part3");
        string list = MACHINE + "TacticsListPopup(Clone)/ScrollView/ListContent/";
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(list + "Item2/Name") == "朱雀石"));
        // Item0 is the first free stone listed for the slot, and the one Insert sends.
        Assert.Equal("攻击: +30", TacticsStandIn.Label(list + "Item0/Attribute/Label1"));
        Player.Click(list + "Item0/Insert");
        // Two stones reach the first bonus: both icons take their "a" form.
        Assert.True(Player.RunUntil(() => Slot(3).spriteName == "fs_3a"));
        Assert.Equal("fs_1a", Slot(1).spriteName);
        // The request body names the tier as suit and the stone's etid.
        Assert.Contains("31-7 {\"suit\":11,\"etid\":34}", mWorld.Requests());
        Assert.Equal(1f, Slot(3).alpha);
        Assert.True(TacticsStandIn.Shown(MACHINE + "Bottom/Stone/Light3"));
        Assert.Null(Player.Find(MACHINE + "TacticsListPopup(Clone)"));
        // The bonus now reached is wrapped in green; the 6-stone bonus stays plain.
        Assert.Equal("[00ff00]2件：气血+100[-]\n6件：攻击+50", TacticsStandIn.Label(MACHINE + "Bottom/Attribute/Label"));
    }
}
