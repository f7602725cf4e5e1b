/*
 * Runs SocketManager against a GameServer.Server that serves reply files from a fresh temp
 * directory. The 14-1 reply echoes the request's name field through $request.name, and 14-2 only
 * reports success. SocketManager comes from GetInstance, so Dispose stops it and the server,
 * resets Player and deletes the directory.
 */
using GameServer;
using UnityEngine;
using Xunit;

public class SocketManagerTests : IDisposable
{
    /// <summary>
    /// A separate temp directory for each test instance.
    /// </summary>
    private readonly string mData = Directory.CreateTempSubdirectory("socket-manager-").FullName;
    private readonly Server mServer;
    private readonly SocketManager mSocket;
    private readonly StringWriter mOutput = new StringWriter();

    public SocketManagerTests()
    {
        Player.Reset();
        // Player output is captured so a reply with no callback can be seen in the log.
        Player.Output = mOutput;
        File.WriteAllText(Path.Combine(mData, "14-1.json"), "{\"actionResult\": {\"result\": 1}, \"echo\": \"$request.name\"}");
        File.WriteAllText(Path.Combine(mData, "14-2.json"), "{\"actionResult\": {\"result\": 1}}");
        mServer = new Server(mData);
        mServer.Start();
        mSocket = SocketManager.GetInstance();
    }

    public void Dispose()
    {
        mSocket.Stop();
        mServer.Stop();
        Player.Reset();
        Player.Output = null;
        Directory.Delete(mData, true);
    }

    [Fact]
    public void ARequestPushedBeforeTheConnectionReachesTheServerAndItsReplyTheCallback()
    {
        ASObject gotResponse = null;
        ASObject gotRequest = null;
        // The callback gets both the reply and the request object that was pushed.
        mSocket.RegisterCallback(14, 1, (response, request) => { gotResponse = response; gotRequest = request; }, true);
        ASObject sent = new ASObject { { "name", "hero" } };

        // Pushed before Start: the message is held and sent once the connection is up.
        mSocket.PushMessage(14, 1, sent);
        mSocket.Start("127.0.0.1", mServer.SocketPort);

        Assert.True(Player.RunUntil(() => gotResponse != null));
        Assert.Contains(mServer.Log, entry => entry.StartsWith("14-1 ") && entry.Contains("\"hero\""));
        Assert.Equal("hero", gotResponse["echo"]);
        // The very same request object comes back, not a copy.
        Assert.Same(sent, gotRequest);
    }

    [Fact]
    public void AReplyWithNoCallbackIsDroppedAndLaterRepliesAndPushesStillArrive()
    {
        int replies = 0;
        ASObject pushRequest = null;
        // Only 14-2 has a callback, so the 14-1 reply is logged and dropped, and later replies
        // still arrive.
        mSocket.RegisterCallback(14, 2, (response, request) => replies++);
        mSocket.RegisterCallback(130, 2, (response, request) => pushRequest = request);
        mSocket.Start("127.0.0.1", mServer.SocketPort);

        mSocket.PushMessage(14, 1);
        mSocket.PushMessage(14, 2);
        Assert.True(Player.RunUntil(() => replies == 1));
        Assert.Contains("14-1", mOutput.ToString());

        // A server push reaches its callback with an empty request object.
        mServer.Push(130, 2, new ASObject { { "hp", 90 } });
        Assert.True(Player.RunUntil(() => pushRequest != null));
        Assert.Empty(pushRequest);
        mSocket.PushMessage(14, 2);
        Assert.True(Player.RunUntil(() => replies == 2));
    }

    [Fact]
    public void ALostConnectionShowsTheDisconnectAlert()
    {
        bool replied = false;
        mSocket.RegisterCallback(14, 2, (response, request) => replied = true);
        mSocket.Start("127.0.0.1", mServer.SocketPort);
        mSocket.PushMessage(14, 2);
        Assert.True(Player.RunUntil(() => replied));

        // Stopping the server drops the connection, and the disconnect alert follows.
        mServer.Stop();

        Assert.True(Player.RunUntil(() => Player.Show().Contains("与服务器断开连接!")));
    }

    [Fact]
    public void AFailedConnectShowsTheAlertAndALaterStartConnects()
    {
        bool replied = false;
        mSocket.RegisterCallback(14, 2, (response, request) => replied = true);
        // The port is kept so the restarted server listens on it again; the first Start fails with
        // the connect alert, and a later Start succeeds.
        int port = mServer.SocketPort;
        mServer.Stop();

        mSocket.Start("127.0.0.1", port);
        Assert.True(Player.RunUntil(() => Player.Show().Contains("连接服务器失败!")));

        mServer.SocketPort = port;
        mServer.Start();
        mSocket.Start("127.0.0.1", port);
        mSocket.PushMessage(14, 2);
        Assert.True(Player.RunUntil(() => replied));
    }
}
