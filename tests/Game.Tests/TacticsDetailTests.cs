/*
 * UI test of the formation detail popup, opened from the Check view's body, from a handbook tile
 * and through the catalog's scroll jump. No canned replies are written, and the test ends by
 * asserting that nothing was sent. Popups and the handbook are found by their "(Clone)" instance
 * paths under the Check view.
 */
using UnityEngine;
using Xunit;

public class TacticsDetailTests : IDisposable
{
    private const string CHECK = "Modules/Tactics/Check/";
    /// <summary>
    /// Detail popup instance; the same path serves both the body tap and the handbook tile.
    /// </summary>
    private const string POPUP = CHECK + "TacticsPopup(Clone)";

    private readonly TacticsStandIn mWorld = new TacticsStandIn();

    public void Dispose()
    {
        mWorld.Dispose();
    }

    [Fact]
    public void TheDetailPopupTheHandbookAndTheCatalogJump()
    {
        mWorld.Open();
        Player.Frames(2);

        // Tapping the body shows its details, the bonuses with their unlock levels.
        Player.Click(CHECK + "Center/ScrollView/Content/TacticsBodyRender(Clone)");
        Player.Frames(1);
        Assert.Equal("天覆阵", TacticsStandIn.Label(POPUP + "/Info/Name"));
        Assert.Equal("均衡阵", TacticsStandIn.Label(POPUP + "/Info/Type"));
        Assert.Equal("攻守兼备", TacticsStandIn.Label(POPUP + "/Info/Description"));
        Assert.Equal("副本掉落\n商店兑换", TacticsStandIn.Label(POPUP + "/Info/Getting"));
        // One line per bonus, each "(level解锁) attribute+value", joined with newlines in unlock
        // order.
        Assert.Equal("(1级解锁) 气血+10\n(5级解锁) 攻击+5", TacticsStandIn.Label(POPUP + "/Info/Attribute/Label"));
        Player.Click(POPUP + "/Close");
        Assert.False(TacticsStandIn.Shown(POPUP));

        // The handbook lists every formation; a tile opens the same popup.
        Player.Click(CHECK + "Top/BtnDescription");
        string handbook = CHECK + "TacticsDescription(Clone)";
        // The handbook fills after it opens, so the test waits for all four labels before checking
        // their order.
        Assert.True(Player.RunUntil(() => TacticsStandIn.Labels(handbook + "/Handbook").Count == 4));
        Assert.Equal(new[] { "天覆阵", "地载阵", "风扬阵", "云垂阵" }, TacticsStandIn.Labels(handbook + "/Handbook"));
        Player.Click(handbook + "/Handbook/ScrollView/Layout/Item3");
        Player.Frames(1);
        Assert.True(TacticsStandIn.Shown(POPUP));
        Assert.Equal("云垂阵", TacticsStandIn.Label(POPUP + "/Info/Name"));
        Assert.Equal("(1级解锁) 攻击+20", TacticsStandIn.Label(POPUP + "/Info/Attribute/Label"));
        Player.Click(POPUP + "/Close");
        Player.Click(handbook + "/Close");
        // Closing the handbook destroys its instance, while the detail popup closed with Close is
        // only hidden.
        Assert.Null(Player.Find(handbook));

        // The catalog closes on a tile and the browser scrolls to that formation.
        Player.Click(CHECK + "Top/BtnCatalog/Button");
        string catalog = CHECK + "Top/BtnCatalog/TacticsCatalog(Clone)";
        Assert.True(Player.RunUntil(() => TacticsStandIn.Labels(catalog).Count == 4));
        Player.Click(catalog + "/Content/ScrollView/Layout/Item2");
        // Clicking a tile closes the catalog and selects that formation in the bottom name label.
        Assert.True(Player.RunUntil(() => !TacticsStandIn.Shown(catalog)));
        Assert.Equal("风扬阵", TacticsStandIn.Label(CHECK + "Bottom/Name/Label"));
        Transform scroll = Player.Find(CHECK + "Center/ScrollView").transform;
        // The browser scrolls until its local x reaches -200 for this formation.
        Assert.True(Player.RunUntil(() => scroll.localPosition.x == -200f));
        Assert.Empty(mWorld.Requests());
    }
}
