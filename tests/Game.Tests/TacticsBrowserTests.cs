/*
 * UI tests for the formation browser in the Check view, each run in its own TacticsStandIn world
 * that Dispose tears down. Canned replies are written under "dest-cmd" file names before Open. The
 * 31-2 compose reply also carries a push for dest 31, cmd 11 that updates the fragment list. Tests
 * act through Player clicks and frame steps, then read labels whose color codes show the
 * comparison: yellow for no comparison, red for less than the active formation, green for more.
 * mWorld.Requests lists what the screen sent, as "dest-cmd body".
 */
using UnityEngine;
using Xunit;

public class TacticsBrowserTests : IDisposable
{
    private const string CHECK = "Modules/Tactics/Check/";
    /// <summary>
    /// Path to the item layout of the catalog, which is instantiated under BtnCatalog when its
    /// button is clicked.
    /// </summary>
    private const string CATALOG = CHECK + "Top/BtnCatalog/TacticsCatalog(Clone)/Content/ScrollView/Layout/";

    private readonly TacticsStandIn mWorld = new TacticsStandIn();

    public void Dispose()
    {
        mWorld.Dispose();
    }

    /// <summary>
    /// Opens the catalog, waits one frame for it to build, then clicks Item&lt;index&gt; and runs
    /// until the bottom name label shows the expected formation. It steps ten more frames before
    /// the caller asserts. Items 1, 2 and 3 are used here as 地载阵, 风扬阵 and 云垂阵.
    /// </summary>
    private void Select(int index, string name)
    {
        Player.Click(CHECK + "Top/BtnCatalog/Button");
        Player.Frames(1);
        Player.Click(CATALOG + "Item" + index);
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(CHECK + "Bottom/Name/Label") == name));
        Player.Frames(10);
    }

    [Fact]
    public void TheBrowserComparesComposesFromFragmentsAndActivates()
    {
        // The compose reply marks tid 13 (fid 3) as combined at level 1. The push sets fragment
        // item 1003 to zero.
        mWorld.Write("31-2.json", "{\"$reply\": {\"actionResult\": {\"result\": 1, \"msg\": \"合成成功\"}, \"formList\": [{\"tid\": 13, \"fid\": 3, \"level\": 1, \"exp\": 0, \"is_on\": 0, \"combine\": 1}]}," +
            " \"$push\": [{\"dest\": 31, \"cmd\": 11, \"body\": {\"fragmentList\": [{\"etid\": 23, \"item_id\": 1003, \"num\": 0}]}}]}");
        mWorld.Write("31-3.json", "{\"result\": 1, \"msg\": \"激活成功\"}");
        mWorld.Open();
        Player.Frames(2);

        // The active formation comes first: its own attributes, nothing to compare.
        Assert.True(TacticsStandIn.Shown(CHECK + "Top/ActiveIcon"));
        Assert.False(TacticsStandIn.Shown(CHECK + "Top/Active"));
        // Yellow marks a value shown without any comparison.
        Assert.Equal(new[] { "气血:[ffff00]+10" }, TacticsStandIn.Labels(CHECK + "Bottom/Attribute"));

        // Another composed one, against the active: less 气血 (red, down), 防御 that the active lacks (green, up).
        Select(1, "地载阵");
        Assert.False(TacticsStandIn.Shown(CHECK + "Top/ActiveIcon"));
        Assert.True(TacticsStandIn.Shown(CHECK + "Top/Active"));
        Assert.Equal(new[] { "气血:[ff0000]+8", "防御:[00ff00]+6" }, TacticsStandIn.Labels(CHECK + "Bottom/Attribute"));
        UISprite[] arrows = Player.Find(CHECK + "Bottom/Attribute").GetComponentsInChildren<UISprite>();
        Assert.Equal(new[] { "down_arrow", "up_arrow" }, arrows.Select(arrow => arrow.spriteName));

        // Still in fragments, and too few of them: the count in red, compose disabled and sending nothing.
        Select(3, "云垂阵");
        // Red count because 2 is below the 10 needed; 风扬阵 below shows 5/5 in green.
        Assert.Equal("残章数量：[ff0000]2/10", TacticsStandIn.Label(CHECK + "Top/FragmentNumber"));
        Assert.False(Player.Find(CHECK + "Top/Compose").GetComponent<UIButton>().isEnabled);
        Assert.False(TacticsStandIn.Shown(CHECK + "Bottom/Attribute"));
        // Clicking the disabled button sends nothing: the final request list holds a single 31-2.
        Player.Click(CHECK + "Top/Compose");

        // Enough fragments: compose sends the fragment's item and the formation turns composed.
        Select(2, "风扬阵");
        Assert.Equal("残章数量：[00ff00]5/5", TacticsStandIn.Label(CHECK + "Top/FragmentNumber"));
        Player.Click(CHECK + "Top/Compose");
        Assert.True(Player.RunUntil(() => TacticsStandIn.Shown(CHECK + "Top/Active")));
        Player.Frames(1);
        Assert.Equal("合成成功", TacticsStandIn.Label("Popups/LabelAlert/Label"));
        Assert.False(TacticsStandIn.Shown(CHECK + "Top/FragmentNumber"));
        Assert.False(TacticsStandIn.Shown(CHECK + "Top/Compose"));
        Assert.Equal(new[] { "气血:[ffff00]+10" }, TacticsStandIn.Labels(CHECK + "Bottom/Attribute"));
        // After the push sets the fragment count to zero, fragment 3 is gone from GlobalModel.
        Assert.True(Player.RunUntil(() => ModelManager.GetModel<GlobalModel>().GetTacticsFragmentByID(3) == null));

        // Activating 地载阵 makes it the one compared against.
        Select(1, "地载阵");
        Player.Click(CHECK + "Top/Active");
        Assert.True(Player.RunUntil(() => TacticsStandIn.Shown(CHECK + "Top/ActiveIcon")));
        Player.Frames(1);
        Assert.False(TacticsStandIn.Shown(CHECK + "Top/Active"));
        // Once 地载阵 is active, its own values are shown in yellow with nothing to compare against.
        Assert.Equal(new[] { "气血:[ffff00]+8", "防御:[ffff00]+6" }, TacticsStandIn.Labels(CHECK + "Bottom/Attribute"));
        Assert.True(mWorld.Server.WaitForRequest("31-3 ", 2000));
        // Both requests in order; the body keys are the protocol's own, spelled as they are.
        Assert.Equal(new[] { "31-2 {\"fargment_id\":1003}", "31-3 {\"tid\":12}" }, mWorld.Requests());
    }

    [Fact]
    public void AFailedComposeShowsItsMessageAndLeavesTheFormationInFragments()
    {
        // A result of 0 with a message and no push: the screen only shows the message.
        mWorld.Write("31-2.json", "{\"actionResult\": {\"result\": 0, \"msg\": \"残章不足\"}}");
        mWorld.Open();
        Select(2, "风扬阵");

        Player.Click(CHECK + "Top/Compose");
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label("Popups/LabelAlert/Label") == "残章不足"));
        Player.Frames(1);
        Assert.True(TacticsStandIn.Shown(CHECK + "Top/Compose"));
        Assert.False(TacticsStandIn.Shown(CHECK + "Top/Active"));
        // The model keeps combine at 0 for tid 13, so the formation stays in fragments.
        Assert.Equal(0, ModelManager.GetModel<GlobalModel>().GetTacticsByTID(13).combine);
    }
}
