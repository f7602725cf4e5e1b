using UnityEngine;
using Xunit;

public class BulletinBoardTwinkleTests : IDisposable
{
    private readonly CityScreensStandIn mStand = new CityScreensStandIn();

    public void Dispose()
    {
        mStand.Dispose();
    }

    [Fact]
    public void TheBoardListsTheNewsAndItsStartButtonClosesIt()
    {
        mStand.Write("28-1.json", "{\"actionResult\": {\"result\": 1}, \"listVO\": [" +
            "{\"title\": \"新服开启\", \"content\": \"新服今日十点开启\"}, {\"title\": \"竞技场奖励\", \"content\": \"每天22点发放\"}]}");

        ModuleManager.Show("BulletinBoard");

        const string Row = "Modules/BulletinBoard/Panel/ListContent/Item";
        Assert.True(Player.RunUntil(() => CityScreensStandIn.Label(Row + "1/Title") == "竞技场奖励"), mStand.Output.ToString());
        Assert.Equal("新服开启", CityScreensStandIn.Label(Row + "0/Title"));
        Assert.Equal("新服今日十点开启", CityScreensStandIn.Label(Row + "0/Content"));
        mStand.Got("28-1 {}");

        Player.Click("Modules/BulletinBoard/GameStartBtn");
        Assert.Null(Player.Find("Modules/BulletinBoard"));
    }

    [Fact]
    public void AFailedBoardReplyShowsItsMessage()
    {
        mStand.Write("28-1.json", "{\"actionResult\": {\"result\": 0, \"msg\": \"公告获取失败\"}}");

        ModuleManager.Show("BulletinBoard");

        Assert.True(Player.RunUntil(() => CityScreensStandIn.Label("Popups/Alert/Message") == "公告获取失败"));
        Assert.Null(Player.Find("Modules/BulletinBoard/Panel/ListContent/Item0"));
    }

    [Fact]
    public void TheTwinklePopupOpensTheServiceGiftAndTheFirstChargeTab()
    {
        ModuleManager.Show("Twinkle");
        Player.Frames(1);
        Assert.False(CityScreensStandIn.Shown("Modules/Twinkle/Center/ServiceGift"));
        // The click's handlers alone (MoreActivity takes its default tab when it starts).
        Player.Find("Modules/Twinkle/Center/FirstCharge").SendMessage("OnClick");
        Assert.Equal("FirstCharge", ModelManager.GetModel<MoreActivityModel>().defaultModule);
        Player.Frames(1);
        Assert.NotNull(Player.Find("Modules/MoreActivity"));
        Assert.Null(Player.Find("Modules/Twinkle"));

        GlobalModel.GetUser().service_gift = 1;
        ModuleManager.Show("Twinkle");
        Player.Frames(1);
        Player.Click("Modules/Twinkle/Center/ServiceGift");
        Assert.NotNull(Player.Find("Modules/ServiceGift"));

        ModuleManager.Show("Twinkle");
        Player.Frames(1);
        Player.Click("Modules/Twinkle/Center/Close");
        Assert.Null(Player.Find("Modules/Twinkle"));
    }
}
