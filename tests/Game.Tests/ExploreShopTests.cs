/*
 * Opens the exploration shop and buys through its exchange form. The shop lists each good with its
 * paper price and held count. The form keeps the count within what the held paper buys. The 35-10
 * request carries the good's id and count, and the paper figure in its reply replaces the shown
 * balance.
 */
using UnityEngine;
using Xunit;

public class ExploreShopTests : ExploreTestBase
{
    private const string SHOP = "Modules/Explore/ExploreShop";
    private const string FORM = "Modules/Explore/ExploreExchange/Form";

    /// <summary>
    /// Reads the current text of the form's count field.
    /// </summary>
    private static string Input()
    {
        return Player.Find(FORM + "/Input").GetComponent<UIInput>().value;
    }

    [Fact]
    public void PaperIsExchangedForGoodsWithTheCountHeldToWhatItBuys()
    {
        Reply("35-1", NODES);
        // The 35-10 reply answers the exchange; its paper of 5 is what remains after buying 2 at
        // 10 from 25.
        Reply("35-10", "\"paper\": 5");
        Open();

        Player.Click("Modules/Explore/Shop");
        Assert.True(Player.RunUntil(() => Player.Find(SHOP + "/ScrollView/Layout/Item0/Need") != null && Text(SHOP + "/ScrollView/Layout/Item0/Need") == "10"));
        Assert.Equal("25", Text(SHOP + "/Fuzhi/Value"));
        Assert.Equal("数量:5", Text(SHOP + "/ScrollView/Layout/Item0/Item/Label"));
        Assert.Equal("服用后获得经验", Text(SHOP + "/ScrollView/Layout/Item0/Description"));

        Player.Click(SHOP + "/ScrollView/Layout/Item0/Exchange");
        Player.Frames(2);
        Assert.Equal("经验丹", Text(FORM + "/Name"));
        Assert.Equal("1", Input());

        // 25 paper buys 2 at 10 each: +10 stops at 2; an emptied field goes back to 1.
        Player.Click(FORM + "/Increase10");
        Assert.Equal("2", Input());
        Player.Type(FORM + "/Input", "");
        Assert.Equal("1", Input());
        // Increase takes the count from 1 to 2, the number then sent.
        Player.Click(FORM + "/Increase");
        Player.Click("Modules/Explore/ExploreExchange/Confirm");
        string request = Request("35-10");
        Assert.Contains("\"id\":1", request);
        Assert.Contains("\"num\":2", request);
        Assert.False(Shown("Modules/Explore/ExploreExchange"));
        Assert.True(Player.RunUntil(() => Text(SHOP + "/Fuzhi/Value") == "5"));
    }
}
