/*
 * Builds an ItemListSprite straight from the Dungeon module's assets and checks its layout for
 * several item counts and row lengths. The constructor and Dispose reset Player and ModelManager
 * so the grid does not leak into other tests.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The reward grid (ItemListSprite): rows of displayNum cells (UIItemListItemRenderers of
/// UIItemDetailRenderer), the last row padded with empty cells, and its size from the item count.
/// </summary>
public class RewardGridTests : IDisposable
{
    public RewardGridTests()
    {
        Player.Reset();
        ModelManager.Clear();
    }

    public void Dispose()
    {
        ModelManager.Clear();
        Player.Reset();
    }

    [Theory]
    [InlineData(1, 4, 1, 580, 160)]
    [InlineData(4, 4, 1, 580, 160)]
    [InlineData(5, 4, 2, 580, 310)]
    [InlineData(9, 4, 3, 580, 450)]
    [InlineData(9, 2, 5, 290, 450)]
    public void TheGridHoldsItsItemsInRowsAndSizesItself(int count, int perRow, int rows, int width, int height)
    {
        ItemValue[] items = new ItemValue[count];
        for (int i = 0; i < count; i++)
        {
            // Counts run from 1 to count, so the last item holds count.
            items[i] = new ItemValue { type = 9, id = 99901, count = i + 1 };
        }
        GameObject go = UnityEngine.Object.Instantiate(AssetManager.LoadAtModule("ItemListSprite", "Dungeon")) as GameObject;
        go.name = "Grid";
        ItemListSprite grid = go.GetComponent<ItemListSprite>();
        grid.displayNum = perRow;
        grid.title = "奖励";
        grid.Data = items;
        // Waits until the last row's goods renderer exists before measuring.
        Assert.True(Player.RunUntil(() => Player.Find("Grid/mListContent/Item" + (rows - 1) + "/ItemDetailRenderer(Clone)/GoodsItemRenderer(Clone)") != null));
        Player.Frames(2);

        // No row is built past the computed count.
        Assert.Null(Player.Find("Grid/mListContent/Item" + rows));
        Assert.Equal(width, grid.background.width);
        Assert.Equal(height, grid.background.height);
        // The clip height stays 420 for every case, while the background height changes.
        Assert.Equal(420, grid.scrollView.baseClipRegion.w);
        Assert.Equal("奖励", grid.titleLabel.text);
        UIItemDetailRenderer[] last = Player.Find("Grid/mListContent/Item" + (rows - 1)).GetComponentsInChildren<UIItemDetailRenderer>();
        Assert.Equal(perRow, last.Length);
        // Cells used in the last row, for example 9 items at 4 per row: 9 - 2 * 4 = 1; the rest
        // are padding with inactive goods.
        int filled = count - (rows - 1) * perRow;
        for (int i = 0; i < perRow; i++)
        {
            GameObject goods = last[i].GetComponentsInChildren<UIGoodsItemRenderer>(true)[0].gameObject;
            Assert.Equal(i < filled, goods.activeSelf);
            if (i < filled)
            {
                // The last filled cell holds the final item, whose count equals count.
                Assert.Equal(count, ((ItemValue)last[filled - 1].Data).count);
                Assert.Equal(99901, ((ResourceValue)goods.GetComponent<UIGoodsItemRenderer>().Data).id);
            }
        }
    }
}
