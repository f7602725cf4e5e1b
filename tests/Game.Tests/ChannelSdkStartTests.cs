using UnityEngine;
using Xunit;

public class ChannelSdkStartTests : IDisposable
{
    public void Dispose()
    {
        ChannelStandIn.Reset();
    }

    private static Dictionary<string, string> Track()
    {
        int posts = LoginStandIn.Requests().Count(entry => entry.StartsWith("POST /ios_http.php "));
        PlatformManager.GetInstance().Tracking(0);
        Assert.True(Player.RunUntil(() => LoginStandIn.Requests().Count(entry => entry.StartsWith("POST /ios_http.php ")) > posts));
        return ChannelStandIn.LastRequest("POST /ios_http.php ");
    }

    // The nine bridges read the init answer alike; the device fields show in the tracking form.
    [Theory]
    [InlineData(PlatformTarget.BelraVel)]
    [InlineData(PlatformTarget.BelraVelAnzhi)]
    [InlineData(PlatformTarget.BelraVelBaidu)]
    [InlineData(PlatformTarget.BelraVelDownjoy)]
    [InlineData(PlatformTarget.BelraVelLenovo)]
    [InlineData(PlatformTarget.BelraVelMi)]
    [InlineData(PlatformTarget.BelraVelMuZhiWan)]
    [InlineData(PlatformTarget.BelraVelOppo)]
    [InlineData(PlatformTarget.BelraVelQihoo360)]
    public void TheSdkInitReachesJavaAndOnlyAGoodAnswerFillsTheDeviceFields(PlatformTarget target)
    {
        ChannelStandIn.Use(target);

        LoginStandIn.OpenLogin();
        Assert.True(Player.RunUntil(() => LoginStandIn.Requests().Any(entry => entry.StartsWith("POST /ios_http.php "))));

        Assert.Equal(target, Config.Target);
        Assert.Equal("U3DSDKInit()", ChannelStandIn.JavaCalls().First());
        Assert.False(LoginStandIn.Shown("Modules/Login/Bottom/AccountButton"));

        Player.Send(ChannelStandIn.Bridge(target), "U3D_initCallBack", "0,busy");
        Assert.Contains("U3D_initCallBack 初始化回调异常！", LoginStandIn.Output.ToString());
        Dictionary<string, string> form = Track();
        Assert.Equal(string.Empty, form["udid"]);
        Assert.Equal(string.Empty, form["deviceType"]);

        Player.Send(ChannelStandIn.Bridge(target), "U3D_initCallBack", ChannelStandIn.Init);
        form = Track();
        Assert.Equal("udid-1", form["udid"]);
        Assert.Equal("phone", form["deviceType"]);
    }
}
