/*
 * Tests drive a SocketClient against a loopback TcpListener and play the server side by hand with
 * raw big-endian frames. The client does its work only when Update is called, so Pump keeps
 * calling it until the recording Listener shows the expected callback. Connect starts the client,
 * pumps until OnConnected, and only then accepts the peer, so the accept finds the connection
 * already waiting. Outbound requests carry a 20-byte header after the length field (sn, dest, cmd,
 * time). Inbound replies built by Frame carry 24 bytes there, with a zip field that selects plain
 * AMF, gzip or protobuf decoding.
 */
using System.Buffers.Binary;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using Network;
using ProtoBuf;
using Xunit;

[ProtoContract]
public class TransportTestReply
{
    [ProtoMember(1)] public int Id;
    [ProtoMember(2)] public string Name;
}

public class SocketTransportTests : IDisposable
{
    /// <summary>
    /// Magic value that opens every frame in both directions: Frame writes it and the first test
    /// checks it on what the client sends.
    /// </summary>
    private const uint HEAD = 0x88301C24;

    /// <summary>
    /// Records every callback in arrival order so tests can assert on counts, error codes and the
    /// decoded replies after pumping.
    /// </summary>
    private class Listener : ISocketListener
    {
        public readonly List<SocketProtocol> Received = new List<SocketProtocol>();
        public readonly List<int> ReceiveFailures = new List<int>();
        public readonly List<int> ConnectFailures = new List<int>();
        public bool Connected;
        public int Disconnects;

        public void OnLog(string message) { }
        public void OnSend(SocketProtocol protocol) { }
        public void OnReceive(SocketProtocol protocol) { Received.Add(protocol); }
        public void OnReceiveFailed(int error) { ReceiveFailures.Add(error); }
        public void OnConnectFailed(int error) { ConnectFailures.Add(error); }
        public void OnConnected() { Connected = true; }
        public void OnDisconnected() { Disconnects++; }
    }

    /// <summary>
    /// Port 0 lets the OS pick a free port; the Port property reads the real one back once the
    /// listener has started.
    /// </summary>
    private readonly TcpListener mServer = new TcpListener(IPAddress.Loopback, 0);
    private readonly Listener mListener = new Listener();
    private readonly SocketClient mClient;

    public SocketTransportTests()
    {
        mClient = new SocketClient(mListener);
        // The server is listening before each test starts; tests that need a refused or stalled
        // connect stop or restart it themselves.
        mServer.Start();
    }

    public void Dispose()
    {
        // The client is stopped before the server so its socket is shut down first.
        mClient.Stop();
        mServer.Stop();
    }

    private int Port => ((IPEndPoint)mServer.LocalEndpoint).Port;

    /// <summary>
    /// Calls Update with a fixed 0.05 delta every 10 ms until the condition holds or 5 seconds of
    /// wall time pass. The final assert turns a timeout into a test failure instead of a hang.
    /// </summary>
    private void Pump(Func<bool> done)
    {
        DateTime end = DateTime.Now.AddSeconds(5);
        while (!done() && DateTime.Now < end)
        {
            mClient.Update(0.05f);
            Thread.Sleep(10);
        }
        Assert.True(done(), "timed out");
    }

    private NetworkStream Connect()
    {
        mClient.Start("127.0.0.1", Port);
        Pump(() => mListener.Connected);
        // AcceptTcpClient blocks, so it is called only after the pump has seen the client
        // connected. NoDelay makes the test's small writes go out at once.
        TcpClient peer = mServer.AcceptTcpClient();
        peer.NoDelay = true;
        return peer.GetStream();
    }

    /// <summary>
    /// Reads only the first 12 bytes of an outbound frame (magic, length, sn) and returns the sn at
    /// offset 8. The rest of the frame stays unread in the stream.
    /// </summary>
    private static int ReadSn(NetworkStream stream)
    {
        byte[] head = new byte[12];
        stream.ReadTimeout = 5000;
        stream.ReadExactly(head);
        return BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(8));
    }

    /// <summary>
    /// Inbound layout: magic 0, length 4, sn 8, dest 12, cmd 16, time 20 (8 bytes), zip 28, body
    /// 32. The default length counts everything after the length field: a 10-byte body gives a
    /// 42-byte frame with length 34. Passing length forges a different value.
    /// </summary>
    private static byte[] Frame(int sn, int dest, int cmd, long time, int zip, byte[] body, int length = -1)
    {
        byte[] frame = new byte[32 + body.Length];
        BinaryPrimitives.WriteUInt32BigEndian(frame.AsSpan(0), HEAD);
        BinaryPrimitives.WriteInt32BigEndian(frame.AsSpan(4), length < 0 ? 24 + body.Length : length);
        BinaryPrimitives.WriteInt32BigEndian(frame.AsSpan(8), sn);
        BinaryPrimitives.WriteInt32BigEndian(frame.AsSpan(12), dest);
        BinaryPrimitives.WriteInt32BigEndian(frame.AsSpan(16), cmd);
        BinaryPrimitives.WriteInt64BigEndian(frame.AsSpan(20), time);
        BinaryPrimitives.WriteInt32BigEndian(frame.AsSpan(28), zip);
        body.CopyTo(frame, 32);
        return frame;
    }

    /// <summary>
    /// Wraps one key/value pair in an ASObject and AMF-encodes it as a request or reply body.
    /// </summary>
    private static byte[] Amf(string key, object value)
    {
        return AMFCoder.Encode(new ASObject { { key, value } });
    }

    [Fact]
    public void SendsFramedAmfRequestsOneAfterAnother()
    {
        NetworkStream stream = Connect();
        byte[] body = Amf("name", "hero");
        mClient.PushMessage(new SocketProtocol { Sn = 7, Dest = 3, Cmd = 12, Time = 1400000000L, Request = body });

        byte[] head = new byte[8];
        stream.ReadExactly(head);
        Assert.Equal(HEAD, BinaryPrimitives.ReadUInt32BigEndian(head));
        int length = BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(4));
        // An outbound length of 20 + body covers sn, dest, cmd and the 8-byte time, with no zip
        // field, so the AMF body starts at offset 20 of rest.
        Assert.Equal(20 + body.Length, length);
        byte[] rest = new byte[length];
        stream.ReadExactly(rest);
        Assert.Equal(7, BinaryPrimitives.ReadInt32BigEndian(rest));
        Assert.Equal(3, BinaryPrimitives.ReadInt32BigEndian(rest.AsSpan(4)));
        Assert.Equal(12, BinaryPrimitives.ReadInt32BigEndian(rest.AsSpan(8)));
        Assert.Equal(1400000000L, BinaryPrimitives.ReadInt64BigEndian(rest.AsSpan(12)));
        ASObject request = Assert.IsType<ASObject>(AMFCoder.Decode(rest[20..]));
        Assert.Equal("hero", request["name"]);

        // a later request on the same connection goes out too
        mClient.PushMessage(new SocketProtocol { Sn = 8, Dest = 3, Cmd = 13, Time = 1400000001L, Request = body });
        // Sets a read timeout before the second read, so that if the second request is never sent
        // the test fails instead of blocking forever.
        stream.ReadTimeout = 5000;
        stream.ReadExactly(head);
        rest = new byte[BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(4))];
        stream.ReadExactly(rest);
        Assert.Equal(8, BinaryPrimitives.ReadInt32BigEndian(rest));
    }

    [Fact]
    public void DeliversPlainGzipAndProtobufReplies()
    {
        // Maps dest 9, cmd 38 to a protobuf type. The third frame below uses that pair with zip 2,
        // and its decoded object arrives under "data" in an ASObject.
        mClient.RegisterProtocol("9-38", typeof(TransportTestReply));
        NetworkStream stream = Connect();

        MemoryStream zipped = new MemoryStream();
        // The gzip stream is disposed before zipped.ToArray is called, so its compressed output is
        // complete.
        using (GZipStream gzip = new GZipStream(zipped, CompressionMode.Compress))
        {
            gzip.Write(Amf("text", new string('a', 3000)));
        }
        byte[] proto = ProtobufCoder.Encode(new TransportTestReply { Id = 5, Name = "pb" });

        // Zip values 0, 1 and 2 here give plain AMF, gzipped AMF and protobuf replies, all read in
        // this order.
        stream.Write(Frame(1, 2, 3, 100L, 0, Amf("gold", 250)));
        stream.Write(Frame(2, 2, 4, 101L, 1, zipped.ToArray()));
        stream.Write(Frame(3, 9, 38, 102L, 2, proto));
        Pump(() => mListener.Received.Count == 3);

        SocketProtocol plain = mListener.Received[0];
        Assert.Equal((1, 2, 3, 100L), (plain.Sn, plain.Dest, plain.Cmd, plain.Time));
        Assert.Equal(250, ((ASObject)plain.Response)["gold"]);
        Assert.Equal(new string('a', 3000), ((ASObject)mListener.Received[1].Response)["text"]);
        TransportTestReply reply = Assert.IsType<TransportTestReply>(((ASObject)mListener.Received[2].Response)["data"]);
        Assert.Equal((5, "pb"), (reply.Id, reply.Name));
        Assert.Empty(mListener.ReceiveFailures);
    }

    [Fact]
    public void RepliesTogetherInOneWriteAndSplitAcrossWritesAllArrive()
    {
        NetworkStream stream = Connect();
        byte[] first = Frame(1, 1, 1, 0L, 0, Amf("n", 1));
        byte[] second = Frame(2, 1, 1, 0L, 0, Amf("n", 2));
        byte[] third = Frame(3, 1, 1, 0L, 0, Amf("n", 3));

        // The first write holds two whole frames plus 13 bytes of the third: the magic, the length
        // and 5 bytes of sn. The client must deliver the two frames and hold the partial one until
        // the remainder arrives.
        stream.Write(first.Concat(second).Concat(third.Take(13)).ToArray());
        Pump(() => mListener.Received.Count == 2);
        stream.Write(third.Skip(13).ToArray());
        Pump(() => mListener.Received.Count == 3);

        Assert.Equal(new object[] { 1, 2, 3 }, mListener.Received.Select(p => ((ASObject)p.Response)["n"]));
    }

    [Fact]
    public void APacketWithAnImpossibleLengthIsAReceiveFailure()
    {
        NetworkStream stream = Connect();
        // A length of 20 is smaller than the 24 fixed bytes that must follow the length field. The
        // client reports this as -3 and delivers nothing.
        stream.Write(Frame(1, 1, 1, 0L, 0, Amf("n", 1), 20));
        Pump(() => mListener.ReceiveFailures.Count > 0);
        Assert.Equal(-3, mListener.ReceiveFailures[0]);
        Assert.Empty(mListener.Received);
    }

    [Fact]
    public void AConnectFailureAndAClosedConnectionAreReportedAndStartConnectsAgainAfterEach()
    {
        int port = Port;
        // With the listener stopped, the connect to the saved port is refused and shows up as a
        // connect failure, not as a connection.
        mServer.Stop();
        mClient.Start("127.0.0.1", port);
        Pump(() => mListener.ConnectFailures.Count > 0);
        Assert.False(mListener.Connected);

        mServer.Start();
        // Closing the server side right after accepting makes the client see a closed connection,
        // reported through OnDisconnected.
        Connect().Close();
        Pump(() => mListener.Disconnects > 0);

        // Cleared so the next Connect pump waits for a new OnConnected rather than passing on the
        // old flag.
        mListener.Connected = false;
        NetworkStream stream = Connect();
        mClient.PushMessage(new SocketProtocol { Sn = 9, Request = Amf("n", 1) });
        Assert.Equal(9, ReadSn(stream));
        // Still one: reconnecting after the close does not report a second disconnect.
        Assert.Equal(1, mListener.Disconnects);
    }

    [Fact]
    public void AConnectPastTheTimeoutFailsOnceAndDoesNotConnectLater()
    {
        // a full accept queue keeps the connect waiting
        mServer.Stop();
        // A backlog of 1 that is filled by the two queued clients leaves the client's connect
        // waiting. Update(11f) then advances the client's clock past its connect limit in a single
        // call, which produces error -3.
        mServer.Start(1);
        TcpClient[] queued = { new TcpClient("127.0.0.1", Port), new TcpClient("127.0.0.1", Port) };
        mClient.Start("127.0.0.1", Port);
        mClient.Update(11f);
        Assert.Equal(-3, Assert.Single(mListener.ConnectFailures));

        // Accepting the queued clients frees the backlog. The two seconds of pumping that follow
        // show the abandoned connect neither completes nor fails a second time.
        mServer.AcceptTcpClient();
        mServer.AcceptTcpClient();
        DateTime end = DateTime.Now.AddSeconds(2);
        while (DateTime.Now < end)
        {
            mClient.Update(0.05f);
            Thread.Sleep(10);
        }
        Assert.False(mListener.Connected);
        Assert.Single(mListener.ConnectFailures);
    }

    [Fact]
    public void AfterAStopDuringASendTheNextConnectionSendsTheQueuedRequest()
    {
        // 500 requests of 40000 bytes (20,000,000 bytes) to a peer that never reads leave a send
        // still in progress when Stop is called.
        Connect();   // its peer reads nothing, so the sends back up
        byte[] big = new byte[40000];
        for (int i = 0; i < 500; i++)
        {
            mClient.PushMessage(new SocketProtocol { Sn = i, Request = big });
        }
        Thread.Sleep(500);
        mClient.Stop();

        // A request pushed after Stop is the first frame the next connection sends. Stop itself
        // does not produce a disconnect callback.
        mClient.PushMessage(new SocketProtocol { Sn = 7, Request = Amf("n", 1) });
        mListener.Connected = false;
        Assert.Equal(7, ReadSn(Connect()));
        Assert.Equal(0, mListener.Disconnects);
    }
}
