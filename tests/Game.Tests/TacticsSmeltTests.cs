/*
 * UI tests of smelting three free stones of one kind into the one the 31-9 reply returns. Smelting
 * requires exactly three free stones. An inserted stone is refused, and AutoPutOn fills the empty
 * frames. The reply's stone list and the push for dest 31, cmd 12 both reach the stone and sale
 * lists. The two tests put these in opposite order in the JSON, and in the second test the push
 * names only the three smelted stones.
 */
using UnityEngine;
using Xunit;

public class TacticsSmeltTests : IDisposable
{
    private const string STONE = "Modules/Tactics/Stone/";
    private const string SMELT = STONE + "TacticsStoneSmelt(Clone)/";

    private readonly TacticsStandIn mWorld = new TacticsStandIn();

    public void Dispose()
    {
        mWorld.Dispose();
    }

    [Fact]
    public void ThreeStonesOfOneKindSmeltIntoTheReturnedStone()
    {
        mWorld.AddStones();
        // The reply returns the new stone 37, and the push lists the three smelted stones together
        // with stone 37.
        mWorld.Write("31-9.json", "{\"$reply\": {\"actionResult\": {\"result\": 1}, \"stoneList\": [" + TacticsStandIn.StoneJson(37, 5003, 2, 0, 1, 600) + "]}, " +
            "\"$push\": [{\"dest\": 31, \"cmd\": 12, \"body\": {\"stoneList\": [" + TacticsStandIn.StoneJson(34, 5003, 1, 0, 0, 300) + ", " +
            TacticsStandIn.StoneJson(35, 5003, 1, 0, 0, 300) + ", " + TacticsStandIn.StoneJson(36, 5003, 1, 0, 0, 300) + ", " + TacticsStandIn.StoneJson(37, 5003, 2, 0, 1, 600) + "]}}]}");
        mWorld.Open();
        Player.Click("Modules/Tactics/Menu/TabStone");
        // An inserted stone is not smelted.
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(STONE + "ScrollView/Layout/Item1/Level/Label") == "+1"));
        Player.Click(STONE + "ScrollView/Layout/Item1/Smelt");
        Assert.Equal("已镶嵌的符石不能熔炼！", TacticsStandIn.Label("Popups/LabelAlert/Label"));

        // Type3 filters the list to 朱雀石, three free ones here.
        Player.Click(STONE + "Menu/Type3");
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(STONE + "ScrollView/Layout/Item2/Name") == "朱雀石"));
        // Smelting from a row opens the smelt window with that stone in the first frame.
        Player.Click(STONE + "ScrollView/Layout/Item0/Smelt");
        Player.Wait(2.1f);
        Player.Click(SMELT + "Smelt");
        // With only one of three frames filled, Smelt shows this alert and sends nothing.
        Assert.Equal("请填满3个需要熔炼的符石", TacticsStandIn.Label("Popups/LabelAlert/Label"));

        // Frame 1 lists the other two free 朱雀石; the first goes in, AutoPutOn adds the last.
        Player.Click(SMELT + "ItemFrame1");
        string list = STONE + "TacticsListPopup(Clone)/ScrollView/ListContent/";
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(list + "Item1/Name") == "朱雀石"));
        // Only the other two free 朱雀石 are offered; the one already placed is left out.
        Assert.Null(Player.Find(list + "Item2"));
        Player.Click(list + "Item0/Insert");
        Player.Click(SMELT + "AutoPutOn");
        Assert.True(TacticsStandIn.Shown(SMELT + "ItemFrame2/IconRender"));

        Player.Click(SMELT + "Smelt");
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label("Popups/RewardPopup/ScrollView/ListContent/Item0/Name") == "朱雀石"));
        // The request carries the three etids in frame order.
        Assert.Contains("31-9 {\"etid1\":34,\"etid2\":35,\"etid3\":36}", mWorld.Requests());
        Assert.False(TacticsStandIn.Shown(SMELT));
        // The three smelted stones leave the list, and the new +2 stone takes Item0.
        Assert.True(Player.RunUntil(() => Player.Find(STONE + "ScrollView/Layout/Item1") == null));
        Assert.Equal("+2", TacticsStandIn.Label(STONE + "ScrollView/Layout/Item0/Level/Label"));
    }

    [Fact]
    public void TheRepliedStoneJoinsTheListsWhenThePushCarriesOnlyTheSmeltedOnes()
    {
        mWorld.AddStones();
        // The push comes first and names only the three smelted stones; the reply's stone list
        // adds the new one.
        mWorld.Write("31-9.json", "{\"$push\": [{\"dest\": 31, \"cmd\": 12, \"body\": {\"stoneList\": [" + TacticsStandIn.StoneJson(34, 5003, 1, 0, 0, 300) + ", " +
            TacticsStandIn.StoneJson(35, 5003, 1, 0, 0, 300) + ", " + TacticsStandIn.StoneJson(36, 5003, 1, 0, 0, 300) + "]}}], " +
            "\"$reply\": {\"actionResult\": {\"result\": 1}, \"stoneList\": [" + TacticsStandIn.StoneJson(37, 5003, 2, 0, 1, 600) + "]}}");
        mWorld.Open();
        Player.Click("Modules/Tactics/Menu/TabStone");
        Player.Click(STONE + "Menu/Type3");
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(STONE + "ScrollView/Layout/Item2/Name") == "朱雀石"));
        Player.Click(STONE + "ScrollView/Layout/Item0/Smelt");
        Player.Wait(2.1f);
        Player.Click(SMELT + "AutoPutOn");
        Player.Click(SMELT + "Smelt");
        Assert.True(Player.RunUntil(() => TacticsStandIn.Shown("Popups/RewardPopup")));
        // The push leaves none of the three, the reply brings the new one.
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(STONE + "ScrollView/Layout/Item0/Level/Label") == "+2"));
        Assert.Null(Player.Find(STONE + "ScrollView/Layout/Item1"));
        // The sale list, built from the player's stones, holds it too.
        Player.Click("Modules/Tactics/Menu/BtnSell");
        // The sale list shows the new stone next to the remaining 青龙石.
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label("Modules/Tactics/Sell/ScrollView/Layout/Item1/Name") == "青龙石"));
        Assert.Equal("朱雀石", TacticsStandIn.Label("Modules/Tactics/Sell/ScrollView/Layout/Item0/Name"));
    }
}
