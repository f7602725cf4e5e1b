using UnityEngine;
using Xunit;

public class ActivityHallTests : IDisposable
{
    private const string Tile = "Modules/Activity/scrollView/Item";

    private readonly CityScreensStandIn mStand = new CityScreensStandIn();

    public ActivityHallTests()
    {
        mStand.Write("51-1.json", "{\"actionResult\": {\"result\": 1}}");
        int[] icons = GlobalModel.GetUser().ext_icon;
        // Slot 5 holds tile 4's badge count, which clicking tile 4 sets to 0. Slots 4 and 14 hold
        // 2.
        icons[4] = 2;
        icons[5] = 1;
        icons[14] = 2;
        ModelManager.GetModel<CityModel>().UpdateFlag("Activity", true);
        ModuleManager.Show("Activity");
        // Waiting for the last tile's sprite makes sure the tiles exist before any test looks at
        // them.
        Assert.True(Player.RunUntil(() => Sprite(Tile + "5/backGround") == "doufaItem"));
    }

    public void Dispose()
    {
        mStand.Dispose();
    }

    private static string Sprite(string path)
    {
        GameObject go = Player.Find(path);
        return go == null ? null : go.GetComponent<UISprite>().spriteName;
    }

    [Fact]
    public void TheHallShowsItsTilesAndBadgesChecksTheLevelAndOpensTheModule()
    {
        Assert.Equal("towerItem", Sprite(Tile + "0/backGround"));
        Assert.Equal("duobaoItem", Sprite(Tile + "1/backGround"));
        Assert.Equal("copperItem", Sprite(Tile + "2/backGround"));
        Assert.Equal("explore", Sprite(Tile + "3/backGround"));
        Assert.Equal("bosszhanItem", Sprite(Tile + "4/backGround"));
        // The tower shows any count, the others only 1.
        Assert.True(CityScreensStandIn.Shown(Tile + "0/numberFlag"));
        Assert.False(CityScreensStandIn.Shown(Tile + "3/numberFlag"));
        Assert.True(CityScreensStandIn.Shown(Tile + "4/numberFlag"));
        Assert.Equal("Lv.12", CityScreensStandIn.Label("Modules/Activity/SubUserInfo/Level"));
        // The Activity flag is set just before Show and is expected to be cleared once the hall is
        // shown.
        Assert.False(NavigationHelper.HasFlag("Activity"));

        // Level 12 is below the boss battle's 20: the badge goes, the module does not open.
        Player.Click(Tile + "4");
        Assert.Equal("Boss战20级开放", CityScreensStandIn.Label("Popups/LabelAlert/Label"));
        Assert.Equal(0, GlobalModel.GetUser().ext_icon[5]);
        Assert.False(CityScreensStandIn.Shown(Tile + "4/numberFlag"));
        Assert.Null(Player.Find("Modules/BossBattle"));

        // A module that passes the level check replaces the hall, and both changes are visible one
        // frame later.
        Player.Click(Tile + "2");
        Player.Frames(1);
        Assert.NotNull(Player.Find("Modules/Copper"));
        Assert.Null(Player.Find("Modules/Activity"));
    }

    [Fact]
    public void TheMagicDuelIsEnteredThroughItsRequest()
    {
        Player.Click(Tile + "5");

        // The duel module only appears after the 51-1 reply, so frames run until it exists.
        Assert.True(Player.RunUntil(() => Player.Find("Modules/MatchMagical") != null));
        mStand.Got("51-1 {}");
        Assert.Null(Player.Find("Modules/Activity"));
    }
}
