using UnityEngine;
using Xunit;

public class ChannelSdkTrackingTests : IDisposable
{
    public void Dispose()
    {
        ChannelStandIn.Reset();
    }

    // The first four post to the tracking host with one key, the other five to the statistics host
    // with another; the stand-in answers both at /ios_http.php.
    [Theory]
    [InlineData(PlatformTarget.BelraVel, "YOUR_SIGN_KEY")]
    [InlineData(PlatformTarget.BelraVelAnzhi, "YOUR_SIGN_KEY")]
    [InlineData(PlatformTarget.BelraVelBaidu, "YOUR_SIGN_KEY")]
    [InlineData(PlatformTarget.BelraVelDownjoy, "YOUR_SIGN_KEY")]
    [InlineData(PlatformTarget.BelraVelLenovo, "YOUR_TRACKING_SECRET")]
    [InlineData(PlatformTarget.BelraVelMi, "YOUR_TRACKING_SECRET")]
    [InlineData(PlatformTarget.BelraVelMuZhiWan, "YOUR_TRACKING_SECRET")]
    [InlineData(PlatformTarget.BelraVelOppo, "YOUR_TRACKING_SECRET")]
    [InlineData(PlatformTarget.BelraVelQihoo360, "YOUR_TRACKING_SECRET")]
    public void TheFirstStartPostsTheSignedTrackingFormAndALaterStartDoesNot(PlatformTarget target, string key)
    {
        ChannelStandIn.Use(target);

        LoginStandIn.OpenLogin();

        Assert.True(Player.RunUntil(() => LoginStandIn.Output.ToString().Contains("追踪统计！")));
        Dictionary<string, string> form = ChannelStandIn.LastRequest("POST /ios_http.php ");
        Assert.Equal("1001", form["appid"]);
        Assert.Equal(string.Empty, form["udid"]);
        Assert.Equal(ChannelStandIn.Md5("1001" + key), form["sign"]);
        Assert.Equal("1", form["channel_id"]);
        Assert.Equal(string.Empty, form["deviceType"]);
        Assert.Equal("0", form["server_id"]);

        // A later start: a fresh player with the prefs kept.
        Player.Reset();
        ModelManager.Clear();
        LoginStandIn.OpenLogin();
        Player.Frames(10);
        Assert.Single(LoginStandIn.Requests(), entry => entry.StartsWith("POST /ios_http.php "));
    }
}
