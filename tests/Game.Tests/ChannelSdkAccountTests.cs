using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ChannelSdkAccountTests : IDisposable
{
    public void Dispose()
    {
        ChannelStandIn.Reset();
    }

    // Pay: price, server, role and the order "role_server_time" with the bridge's suffix. Centre and
    // role report: null where the bridge does nothing. The sample player: id 8, 青龙剑客, level 0, on
    // server 1 "一服 青龙".
    [Theory]
    [InlineData(PlatformTarget.BelraVel, "1,ok,uid-9,name-9,sess-9", ",,,,", false, "0,1,一服 青龙,8,青龙剑客,0,进入游戏")]
    [InlineData(PlatformTarget.BelraVelMuZhiWan, "1,ok,sess-9", ",,,,", false, null)]
    [InlineData(PlatformTarget.BelraVelAnzhi, "1,ok,sess-9", "", true, "HSL,1,青龙剑客,0")]
    [InlineData(PlatformTarget.BelraVelLenovo, "1,ok,sess-9", ",p", true, "HSL,1,青龙剑客,0")]
    [InlineData(PlatformTarget.BelraVelBaidu, "1,ok,sess-9,uid-9", ",元宝", true, "8,青龙剑客,0,1,一服 青龙")]
    [InlineData(PlatformTarget.BelraVelDownjoy, "1,ok,sess-9,uid-9", ",元宝", true, "8,青龙剑客,0,1,一服 青龙")]
    [InlineData(PlatformTarget.BelraVelOppo, "1,ok,sess-9,uid-9", ",元宝", true, "8,青龙剑客,0,1,一服 青龙")]
    [InlineData(PlatformTarget.BelraVelMi, "1,ok,sess-9,uid-9", ",0,0,0,,青龙剑客,一服 青龙", true, null)]
    [InlineData(PlatformTarget.BelraVelQihoo360, "1,ok,sess-9", ",p,青龙剑客", true, null)]
    public void InTheCityPayCentreAndRoleReportReachJavaAndTheSdkLogoutReturnsToLogin(PlatformTarget target, string login, string paySuffix, bool centre, string report)
    {
        ChannelStandIn.Use(target);
        LoginStandIn.OpenLogin();
        ChannelStandIn.EnterMain(target, login);
        PlatformManager platform = PlatformManager.GetInstance();
        string bridge = ChannelStandIn.Bridge(target);
        int mark = LoginStandIn.Output.ToString().Length;
        int requests = LoginStandIn.Requests().Count;

        platform.Pay(6, 3, 1001, "p");
        Assert.Matches("^U3DSDKPay\\(\"6\", \"3\", \"1001\", \"1001_3_\\d+" + Regex.Escape(paySuffix) + "\"\\)$", ChannelStandIn.JavaCalls(mark).Single());

        Player.Send(bridge, "U3D_payCallBack", "1,paid");
        Player.Frames(10);
        Assert.Contains("U3D_payCallBack---paid", LoginStandIn.Output.ToString());
        Assert.Equal(requests, LoginStandIn.Requests().Count);

        mark = LoginStandIn.Output.ToString().Length;
        platform.Center();
        Assert.Equal(centre ? new[] { "U3DSDKCenter()" } : new string[0], ChannelStandIn.JavaCalls(mark));

        mark = LoginStandIn.Output.ToString().Length;
        platform.ExtraFunction(string.Empty);
        Assert.Equal(report != null ? new[] { "U3DSDKExtraFuntion(\"" + report + "\")" } : new string[0], ChannelStandIn.JavaCalls(mark));

        mark = LoginStandIn.Output.ToString().Length;
        platform.Logout();
        Player.Send(bridge, "U3D_logoutCallBack", "0,busy");
        Assert.True(LoginStandIn.Shown("Modules/Main/Name"));
        Player.Send(bridge, "U3D_logoutCallBack", "1,bye");

        Assert.True(Player.RunUntil(() => LoginStandIn.Label("Modules/Login/Bottom/ChannelButton/Label") == "一服 青龙"));
        Assert.Null(Player.Find("Modules/Main"));
        // The bridge outlives the return: the SDK is not started again.
        Assert.Equal(new[] { "U3DSDKLogout()" }, ChannelStandIn.JavaCalls(mark));
    }
}
