using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class LoginServerListTests : IDisposable
{
    private readonly string mData = LoginStandIn.Use();

    public void Dispose()
    {
        LoginStandIn.Reset();
    }

    [Fact]
    public void TheListLoadsFromTheMainHostAndThePickerChangesTheServer()
    {
        LoginStandIn.OpenLogin();
        // Only the part up to rnd= is matched; the rest of the query is not compared.
        Assert.Contains("Load Channel XML:http://serverlist.example/pc/temp/1.0.0/channel.xml?rnd=", LoginStandIn.Output.ToString());
        Assert.Equal("flag_1", Player.Find("Modules/Login/Bottom/ChannelButton/Sprite").GetComponent<UISprite>().spriteName);
        Assert.Equal("http://res.example/xml", Config.XmlPath);

        Player.Click("Modules/Login/Bottom/ChannelButton");
        Player.Frames(2);
        string picker = "Modules/Login/ChannelWindow(Clone)/ScrollView/Content/";
        Assert.Equal("一服 青龙", LoginStandIn.Label(picker + "Item0/label"));
        // The current server's row shows select and the others show normal.
        Assert.True(LoginStandIn.Shown(picker + "Item0/select"));
        Assert.Equal("二服 白虎", LoginStandIn.Label(picker + "Item1/label"));
        Assert.True(LoginStandIn.Shown(picker + "Item1/normal"));

        Player.Click(picker + "Item1");
        Assert.Equal("二服 白虎", LoginStandIn.Label("Modules/Login/Bottom/ChannelButton/Label"));
        Assert.Equal("flag_2", Player.Find("Modules/Login/Bottom/ChannelButton/Sprite").GetComponent<UISprite>().spriteName);
        Assert.False(LoginStandIn.Shown("Modules/Login/ChannelWindow(Clone)"));
    }

    [Fact]
    public void TheListLoadsFromTheBackupHostWhenTheMainHostDoesNotAnswer()
    {
        // The main attempt meets a port that takes the connection and never answers.
        int port = LoginStandIn.Server.WebPort;
        LoginStandIn.Server.Stop();
        TcpListener silent = new TcpListener(IPAddress.Loopback, port);
        silent.Start();
        try
        {
            ModuleManager.Show("Login");
            Assert.True(Player.RunUntil(() => LoginStandIn.Label("Popups/Alert/Message") == "加载服务器列表超时!"));
        }
        finally
        {
            silent.Stop();
            LoginStandIn.Server.Start();
        }
        Assert.Equal("重新加载", LoginStandIn.Label("Popups/Alert/YesButton/Label"));

        // The retry loads the list from the backup host.
        Player.Click("Popups/Alert/YesButton");
        Assert.True(Player.RunUntil(() => LoginStandIn.Label("Modules/Login/Bottom/ChannelButton/Label") == "一服 青龙"));
        Assert.Contains("Load Channel XML:http://serverlist-backup.example/pc/temp/1.0.0/channel.xml?rnd=", LoginStandIn.Output.ToString());
    }

    [Fact]
    public void AFailedListWithNoSavedServerShowsTheFailure()
    {
        // With channel.xml gone the list cannot load and there is no saved server to fall back on.
        File.Delete(Path.Combine(mData, "pc/temp/1.0.0/channel.xml"));

        ModuleManager.Show("Login");

        Assert.True(Player.RunUntil(() => LoginStandIn.Label("Popups/Alert/Message") == "加载服务器列表失败!\n请检查您的网络。"));
    }
}
