using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class HttpHelperTests
{
    [Fact]
    public void FailedPostAnswersErrorOnThePlayerLoop()
    {
        Player.Reset();
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        object answer = null;
        Dictionary<string, string> form = new Dictionary<string, string>();
        form["username"] = "a";
        HttpHelper.CreatePostHttpResponse("http://127.0.0.1:" + port + "/api/register.php", form, data => answer = data, 2000);
        Assert.Null(answer);
        Assert.True(Player.RunUntil(() => answer != null));
        Assert.Equal("error", answer);
    }
}
