/*
 * Checks the 360 channel's login handshake. SDK callbacks are sent to the BRIDGE object, Java
 * calls are read from output written after a mark, and the server login 99-1 is read from recorded
 * requests. The constructor selects the channel and opens the login screen; Dispose resets the
 * channel.
 */
using UnityEngine;
using Xunit;

public class Qihoo360LoginTests : IDisposable
{
    /// <summary>
    /// Object name that receives the SDK callbacks.
    /// </summary>
    private const string BRIDGE = "BelraVelQihoo360Platform";

    public Qihoo360LoginTests()
    {
        ChannelStandIn.Use(PlatformTarget.BelraVelQihoo360);
        LoginStandIn.OpenLogin();
    }

    public void Dispose()
    {
        ChannelStandIn.Reset();
    }

    [Fact]
    public void TheLoginThatArrivesBeforeItIsAskedForIsHandedOnAtEnter()
    {
        // Output length now, so JavaCalls lists only the calls made after this point.
        int mark = LoginStandIn.Output.ToString().Length;
        Player.Send(BRIDGE, "U3D_initCallBack", ChannelStandIn.Init);
        // The init callback asks the SDK for a login at once.
        Assert.Equal(new[] { "U3DSDKLogin()" }, ChannelStandIn.JavaCalls(mark));

        Player.Send(BRIDGE, "U3D_loginCallBack", "1,ok,sess-360");
        Player.Frames(10);
        // The session is kept, and no 99-1 is sent until the player presses Enter.
        Assert.Null(ChannelStandIn.LastRequest("99-1 "));

        mark = LoginStandIn.Output.ToString().Length;
        Player.Click("Modules/Login/Bottom/EnterButton");

        Assert.True(Player.RunUntil(() => LoginStandIn.Shown("Modules/Main/Name")));
        // Enter uses the kept session without calling the SDK again; 99-1 carries sessionId and
        // udid but no userId.
        Assert.Empty(ChannelStandIn.JavaCalls(mark));
        Dictionary<string, string> keys = ChannelStandIn.LastRequest("99-1 ");
        Assert.Equal("sess-360", keys["sessionId"]);
        Assert.Equal("udid-1", keys["udid"]);
        Assert.False(keys.ContainsKey("userId"));
    }

    [Fact]
    public void ALoginAskedForBeforeTheSdkAnswersIsHandedOnWhenItComes()
    {
        Player.Send(BRIDGE, "U3D_initCallBack", ChannelStandIn.Init);
        // Here Enter comes before the SDK answers, and the login goes out once the callback
        // arrives.
        Player.Click("Modules/Login/Bottom/EnterButton");

        Player.Send(BRIDGE, "U3D_loginCallBack", "1,ok,sess-360");

        Assert.True(Player.RunUntil(() => LoginStandIn.Shown("Modules/Main/Name")));
        Assert.Equal("sess-360", ChannelStandIn.LastRequest("99-1 ")["sessionId"]);
    }

    [Fact]
    public void ALogoutDropsTheKeptLoginSoEnterAsksTheSdkAgain()
    {
        ChannelStandIn.EnterMain(PlatformTarget.BelraVelQihoo360, "1,ok,sess-360");
        // After the logout callback the login screen returns, showing the server name on the
        // channel button.
        Player.Send(BRIDGE, "U3D_logoutCallBack", "1,bye");
        Assert.True(Player.RunUntil(() => LoginStandIn.Label("Modules/Login/Bottom/ChannelButton/Label") == "一服 青龙"));
        int mark = LoginStandIn.Output.ToString().Length;

        Player.Click("Modules/Login/Bottom/EnterButton");
        Player.Frames(10);

        Assert.Equal(new[] { "U3DSDKLogin()" }, ChannelStandIn.JavaCalls(mark));
        // The one 99-1 is the one sent by EnterMain: this Enter asks the SDK again and sends
        // nothing to the server.
        Assert.Single(LoginStandIn.Requests(), entry => entry.StartsWith("99-1 "));
    }
}
