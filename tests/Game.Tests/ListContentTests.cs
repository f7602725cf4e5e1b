using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A row of the test lists (placeholder Modules/XTest/XTestItemRenderer): shows its text and raises
/// "Picked" when clicked.
/// </summary>
public class XTestItemRenderer : UIItemRenderer
{
    public int Commits;

    protected override void CommitData()
    {
        Commits++;
        UnityHelper.GetLabel(this, "Label").text = mData as string;
    }

    private void OnClick()
    {
        eventHandler("Picked", mData);
    }
}

public class ListContentTests
{
    [Fact]
    public void ListFillsRowsRecommitsUpdatedItemAndHandsRowEventsToScreen()
    {
        Player.Reset();
        UIListContent list = new GameObject("Screen").AddComponent<UIListContent>();
        string picked = null;
        list.eventHandler = (type, data) => picked = type + ":" + data;
        list.ItemRenderer = AssetManager.LoadAtModule("XTestItemRenderer", "XTest");
        ListCollection items = new ListCollection();
        items.Add("a");
        items.Add("b");
        list.DataProvider = items;
        items.Add("c");
        Player.Frames(3);

        XTestItemRenderer[] rows = list.GetComponentsInChildren<XTestItemRenderer>();
        Assert.Equal(new[] { "a", "b", "c" }, rows.Select(r => (string)r.Data));
        Assert.Equal("b", Player.Find("Screen/Item1/Label").GetComponents<UILabel>()[0].text);
        Assert.Equal(-list.itemSize * 2, rows[2].transform.localPosition.y);

        int[] commits = rows.Select(r => r.Commits).ToArray();
        items.UpdateItem("b");
        Player.Frames(1);
        Assert.Equal(new[] { commits[0], commits[1] + 1, commits[2] }, rows.Select(r => r.Commits));

        Player.Click("Screen/Item2");
        Assert.Equal("Picked:c", picked);

        // No data: the rows go.
        list.DataProvider = null;
        Player.Frames(1);
        Assert.Empty(list.GetComponentsInChildren<XTestItemRenderer>());
    }
}
