/*
 * Builds wishing cells straight from their prefabs in the Wishing module, with no screen around
 * them. Gold cells record the handler's events as "type data" strings. The tests check the digit
 * sprites, the rolling, the order in which rolls finish, and a broadcast line. Player.Reset in the
 * constructor and in Dispose gives each test an empty scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The wishing cells (no screen of src shows them; the Wishing screen is not in src): the gold digit
/// cells rolling to their digit, and a broadcast line. The cells are made from their prefabs, as that
/// screen would make them.
/// </summary>
public class WishingCellsTests : IDisposable
{
    /// <summary>
    /// Filled by the cells' event handler, one "type data" string per event, in the order they
    /// arrive.
    /// </summary>
    private readonly List<string> mEvents = new List<string>();

    public WishingCellsTests()
    {
        Player.Reset();
    }

    public void Dispose()
    {
        Player.Reset();
    }

    private UIWishingGoldCellItemRenderer GoldCell(int index, string gold, bool isOld)
    {
        // Each cell is named "Cell" + index so that Player.Find can reach it by path.
        GameObject go = UnityEngine.Object.Instantiate(AssetManager.LoadAtModule("WishingGoldCellItemRenderer", "Wishing")) as GameObject;
        go.name = "Cell" + index;
        UIWishingGoldCellItemRenderer cell = go.GetComponent<UIWishingGoldCellItemRenderer>();
        cell.index = index;
        // The handler has to be set before a roll begins, or its finish events would be lost.
        cell.eventHandler = delegate(string type, object data) { mEvents.Add(type + " " + data); };
        WishingItemRendererValue value = new WishingItemRendererValue();
        value.gold = gold;
        value.isOld = isOld;
        cell.Data = value;
        return cell;
    }

    /// <summary>
    /// Sprite names of the first UISprite under each Grid child, in child order, one per digit
    /// slot.
    /// </summary>
    private static string[] Digits(string cell)
    {
        List<string> digits = new List<string>();
        foreach (Transform child in Player.Find(cell + "/Grid").transform)
        {
            digits.Add(child.GetComponentInChildren<UISprite>().spriteName);
        }
        return digits.ToArray();
    }

    [Fact]
    public void ACellRollsToItsDigitAndReportsWhenDone()
    {
        UIWishingGoldCellItemRenderer first = GoldCell(0, "7", false);
        UIWishingGoldCellItemRenderer last = GoldCell(4, "3", true);
        GoldCell(1, "-", false);
        Player.Frames(2);
        string[] digits = Digits("Cell0");
        // Each cell has five slots. A cell with isOld false puts its digit in slot 0 and "-" in
        // slot 4, a cell with isOld true puts it in slot 4, and gold "-" fills all five.
        Assert.Equal(5, digits.Length);
        Assert.Equal("7", digits[0]);
        Assert.Equal("-", digits[4]);
        Assert.Equal("3", Digits("Cell4")[4]);
        Assert.Equal(new[] { "-", "-", "-", "-", "-" }, Digits("Cell1"));

        // Both cells start together: cell 0 reports within 0.6 s, cell 4 only within 1.2 s, each
        // event carrying its cell index.
        first.BeginTweenPosition();
        last.BeginTweenPosition();
        Player.Wait(0.6f);
        Assert.Equal(new[] { "finish_one_wishing_rolling 0" }, mEvents);
        Player.Wait(0.6f);
        Assert.Equal(new[] { "finish_one_wishing_rolling 0", "finish_one_wishing_rolling 4" }, mEvents);
        // When its roll has ended, cell 4's grid rests at y -272, to three decimal places.
        Assert.Equal(-272f, Player.Find("Cell4/Grid").transform.localPosition.y, 3);
    }

    [Fact]
    public void ABroadcastCellShowsItsLine()
    {
        // The broadcast prefab is built the same way and named so its Label can be found.
        GameObject go = UnityEngine.Object.Instantiate(AssetManager.LoadAtModule("WishingBroadcastItemRenderer", "Wishing")) as GameObject;
        go.name = "Broadcast";
        WishingBoardcastItemRendererValue value = new WishingBoardcastItemRendererValue();
        value.boardcast = "玩家hero许愿获得了888元宝";
        go.GetComponent<UIWishingBroadcastItemRenderer>().Data = value;
        Player.Frames(1);
        Assert.Equal("玩家hero许愿获得了888元宝", Player.Find("Broadcast/Label").GetComponent<UILabel>().text);
    }
}
