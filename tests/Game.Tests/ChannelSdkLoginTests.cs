using UnityEngine;
using Xunit;

public class ChannelSdkLoginTests : IDisposable
{
    public void Dispose()
    {
        ChannelStandIn.Reset();
    }

    // Grouped by the layout of the login answer; userId null: the bridge sends no userId key.
    [Theory]
    [InlineData(PlatformTarget.BelraVel, "1,ok,uid-9,name-9,sess-9", "uid-9")]
    [InlineData(PlatformTarget.BelraVelAnzhi, "1,ok,sess-9", "")]
    [InlineData(PlatformTarget.BelraVelLenovo, "1,ok,sess-9", "")]
    [InlineData(PlatformTarget.BelraVelBaidu, "1,ok,sess-9,uid-9", "uid-9")]
    [InlineData(PlatformTarget.BelraVelDownjoy, "1,ok,sess-9,uid-9", "uid-9")]
    [InlineData(PlatformTarget.BelraVelMi, "1,ok,sess-9,uid-9", "uid-9")]
    [InlineData(PlatformTarget.BelraVelOppo, "1,ok,sess-9,uid-9", "uid-9")]
    [InlineData(PlatformTarget.BelraVelMuZhiWan, "1,ok,sess-9", null)]
    public void EnterAsksTheSdkAndItsGoodLoginLogsInWithTheSdkKeysIntoTheCity(PlatformTarget target, string login, string userId)
    {
        ChannelStandIn.Use(target);
        LoginStandIn.OpenLogin();
        Player.Send(ChannelStandIn.Bridge(target), "U3D_initCallBack", ChannelStandIn.Init);
        int mark = LoginStandIn.Output.ToString().Length;

        Player.Click("Modules/Login/Bottom/EnterButton");

        Assert.Equal(new[] { "U3DSDKLogin()" }, ChannelStandIn.JavaCalls(mark));
        Assert.Null(ChannelStandIn.LastRequest("99-1 "));

        Player.Send(ChannelStandIn.Bridge(target), "U3D_loginCallBack", login);

        Assert.True(Player.RunUntil(() => LoginStandIn.Shown("Modules/Main/Name")));
        Dictionary<string, string> keys = ChannelStandIn.LastRequest("99-1 ");
        Assert.Equal("sess-9", keys["sessionId"]);
        if (userId == null)
        {
            Assert.False(keys.ContainsKey("userId"));
        }
        else
        {
            Assert.Equal(userId, keys["userId"]);
        }
        Assert.Equal("pc", keys["platform_id"]);
        Assert.Equal("1", keys["channel_id"]);
        Assert.Equal("udid-1,app-1,v1,t1,phone,4.4,mac-1", string.Join(",", keys["udid"], keys["appid"], keys["versionid"], keys["apptype"], keys["devicetype"], keys["deviceversion"], keys["mac"]));
        Assert.Equal("127.0.0.1", keys["domin_name"]);
        Assert.NotNull(ChannelStandIn.LastRequest("1-2 "));
    }

    [Theory]
    [InlineData(PlatformTarget.BelraVel)]
    [InlineData(PlatformTarget.BelraVelAnzhi)]
    [InlineData(PlatformTarget.BelraVelBaidu)]
    [InlineData(PlatformTarget.BelraVelDownjoy)]
    [InlineData(PlatformTarget.BelraVelLenovo)]
    [InlineData(PlatformTarget.BelraVelMi)]
    [InlineData(PlatformTarget.BelraVelMuZhiWan)]
    [InlineData(PlatformTarget.BelraVelOppo)]
    public void AFailedSdkLoginLogsNothingIn(PlatformTarget target)
    {
        ChannelStandIn.Use(target);
        LoginStandIn.OpenLogin();
        Player.Click("Modules/Login/Bottom/EnterButton");

        Player.Send(ChannelStandIn.Bridge(target), "U3D_loginCallBack", "0,cancel");
        Player.Frames(10);

        Assert.Contains("U3D_loginCallBack 登录回调异常！", LoginStandIn.Output.ToString());
        Assert.Null(ChannelStandIn.LastRequest("99-1 "));
        Assert.True(LoginStandIn.Shown("Modules/Login/Bottom/EnterButton"));
    }

    [Fact]
    public void AfterTheAppStoreProtocolTheChannelButtonOpensTheServerList()
    {
        ChannelStandIn.Use(PlatformTarget.AppStore);
        LoginStandIn.OpenLogin();
        Player.Click("Modules/Login/Bottom/EnterButton");
        Assert.True(LoginStandIn.Shown("Modules/Login/ProtocolWindow(Clone)"));

        Player.Click("Modules/Login/Bottom/ChannelButton");
        Player.Frames(2);

        Assert.Equal("二服 白虎", LoginStandIn.Label("Modules/Login/ChannelWindow(Clone)/ScrollView/Content/Item1/label"));
    }
}
