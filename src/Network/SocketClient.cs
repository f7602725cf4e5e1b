/*
 * Runs a TCP client whose socket callbacks and a caller-driven Update meet under one lock. Start
 * creates the socket and begins an asynchronous connect; received bytes are then framed, gunzipped
 * when flagged and decoded into SocketProtocol objects on a receive queue. Outgoing messages go
 * through PushMessage into a send queue and are sent one at a time, each send's callback starting
 * the next. Connect, disconnect and failure events are enqueued as SocketProtocol entries whose Sn
 * carries an error code. Update, called from the main loop, checks the connect timeout and hands
 * at most one queued entry per call to the listener.
 */
using ICSharpCode.SharpZipLib.GZip;
using System;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Network
{

    public class SocketClient
    {
        /// <summary>
        /// Every frame starts with this marker followed by a length counting the bytes after the
        /// 8-byte head; ReceiveData skips a head whose first Int32 differs.
        /// </summary>
        private const Int32 PACKAGE_HEAD = unchecked((Int32)0x88301C24);   //数据包标记
        private const Int32 HEAD_LENGTH = 8;                    //包头长度(1个标记+1个长度)
        private const Int32 MAX_SEND_BUFFER_SIZE = 1024 * 50;   //发送缓冲区大小(最大支持一次发送长度)
        private const Int32 MAX_RECV_BUFFER_SIZE = 1024 * 400;  //接收缓冲区大小(最大支持一次接收长度)
        private const Int32 MAX_READ_BUFFER_SIZE = 1024 * 5;    //读取数据大小(每次从缓存区读取的最大数据长度)
        private const float MAX_CONNECT_WAIT_TIME = 10f;        //连接超时（秒）

        private Socket mSocket;     //Socket主体
        private String mHost;       //服务器IP
        private Int32 mPort;        //服务器端口
        private ENetStatus mStatus; //连接状态
        private Object mLocker;     //同步锁
        private float mConnectWaitTime;//连接计时器

        /// <summary>
        /// Non-null while a BeginSend is in flight; PushMessage sends only when it is null, so at
        /// most one send uses mSendBuffer at a time.
        /// </summary>
        private IAsyncResult mSendAsyncResult;//阻止重写发送消息
        private ByteBuffer mSendBuffer;          //发送缓冲区
        private ByteBuffer mRecvBuffer;          //接收缓冲区
        private Queue<SocketProtocol> mSendQueue;   //发送消息队列
        private Queue<SocketProtocol> mRecvQueue;   //接收消息队列
        private Dictionary<String, Type> mProtocols;//注册协议类型Key-> cmd-dest ; Value-> protoType

        private ISocketListener mListener;  //Socket监听

        /// <summary>
        /// Only buffers, queues and the protocol table are allocated here; no socket exists until
        /// Start calls Initialize.
        /// </summary>
        public SocketClient(ISocketListener listener)
        {
            mStatus = ENetStatus.Uninitialized;
            mLocker = new object();

            mListener = listener;
            mSendBuffer = new ByteBuffer(MAX_SEND_BUFFER_SIZE);
            mRecvBuffer = new ByteBuffer(MAX_RECV_BUFFER_SIZE);
            mSendQueue = new Queue<SocketProtocol>();
            mRecvQueue = new Queue<SocketProtocol>();
            
            mProtocols = new Dictionary<String, Type>();
        }

        /// <summary>
        /// On failure the status becomes ConnectFailed, so Start skips Connect, and error 0 reaches
        /// the listener through Update.
        /// </summary>
        private void Initialize()
        {
            try
            {
                mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                mStatus = ENetStatus.Initialized;
            }
            catch
            {
                OnConnectFailed(0);
            }
        }

        /// <summary>
        /// Resets the counter that Update advances while Connecting. The host name is resolved
        /// synchronously, then BeginConnect tries the resolved addresses; any throw here is
        /// reported as connect error -1.
        /// </summary>
        private void Connect()
        {
            try
            {
                mConnectWaitTime = 0;
                mStatus = ENetStatus.Connecting;
                IPAddress[] addresses = Dns.GetHostAddresses(mHost);
                mSocket.BeginConnect(addresses, mPort, new AsyncCallback(ConnectCallback), mSocket);
            }
            catch
            {
                OnConnectFailed(-1);
            }
        }

        /// <summary>
        /// The socket passed as state identifies the attempt: after Stop or a restart mSocket is
        /// null or a different socket, so a late callback returns without touching the new state.
        /// </summary>
        private void ConnectCallback(IAsyncResult result)
        {
            lock (mLocker)
            {
                if (result.AsyncState != mSocket)   //已超时或已停止的连接
                {
                    return;
                }
                try
                {
                    result.AsyncWaitHandle.Close();
                    mSocket.EndConnect(result);
                    mSocket.Blocking = false;
                    // OnConnected also flushes messages pushed while connecting, and Receive
                    // starts the read loop that ReceiveCallback keeps re-arming.
                    OnConnected();
                    Receive();
                }
                catch
                {
                    OnConnectFailed(-2);
                }
            }
        }

        /// <summary>
        /// Frames one message into mSendBuffer as marker, length, Sn, Dest, Cmd, Time and body. The
        /// 20 covers the Sn, Dest, Cmd and Time fields, so a 100-byte Request gives a length of
        /// 120.
        /// </summary>
        private void Send(SocketProtocol message)
        {
            try
            {
                mSendBuffer.Write(PACKAGE_HEAD);            //包头
                mSendBuffer.Write(20 + message.Request.Length);         //包长度
                mSendBuffer.Write(message.Sn);              //序列号
                mSendBuffer.Write(message.Dest);            //消息模块
                mSendBuffer.Write(message.Cmd);             //命令ID
                mSendBuffer.Write(message.Time);            //发送时间
                mSendBuffer.Write(message.Request);         //消息体
                IAsyncResult sending = mSocket.BeginSend(mSendBuffer.Data, 0, mSendBuffer.Length, SocketFlags.None, new AsyncCallback(SendCallback), mSocket);
                // If the send finished synchronously, SendCallback has already cleared
                // mSendAsyncResult; storing it then would leave it set forever, and PushMessage
                // would never send again.
                if (!sending.CompletedSynchronously)    //同步完成时SendCallback已执行
                {
                    mSendAsyncResult = sending;
                }
            }
            catch
            {
                OnDisconnected(-1);
            }
        }

        /// <summary>
        /// Completes a send, empties the buffer for the next frame and sends the next queued
        /// message, so queued messages leave one per completed send without waiting for Update.
        /// </summary>
        private void SendCallback(IAsyncResult result)
        {
            lock (mLocker)
            {
                if (result.AsyncState != mSocket)   //已停止的连接
                {
                    return;
                }
                try
                {
                    result.AsyncWaitHandle.Close();
                    mSocket.EndSend(result);
                    mSendAsyncResult = null;
                    mSendBuffer.Clear();

                    if (mSendQueue.Count > 0)
                    {
                        Send(mSendQueue.Dequeue());
                    }
                }
                catch
                {
                    OnDisconnected(-2);
                }
            }
        }

        /// <summary>
        /// Each read uses a fresh 5 KB array passed with the socket as state; ReceiveCallback
        /// reuses that same array for every later read on this socket.
        /// </summary>
        private void Receive()
        {
            try
            {
                Byte[] bytes = new Byte[MAX_READ_BUFFER_SIZE];
                mSocket.BeginReceive(bytes, 0, MAX_READ_BUFFER_SIZE, SocketFlags.None, new AsyncCallback(ReceiveCallback), new Object[] { mSocket, bytes });
            }
            catch
            {
                OnDisconnected(-3);
            }
        }

        /// <summary>
        /// Appends each chunk to mRecvBuffer, parses every complete frame, then re-arms the read. A
        /// zero-length read means the peer closed the connection and ends the loop with error -5;
        /// any exception ends it with -4.
        /// </summary>
        private void ReceiveCallback(IAsyncResult result)
        {
            lock (mLocker)
            {
                Object[] state = (Object[])result.AsyncState;   //{Socket, 读取缓存}
                if (state[0] != mSocket)   //已停止的连接
                {
                    return;
                }
                try
                {
                    result.AsyncWaitHandle.Close();
                    Byte[] bytes = (Byte[])state[1];
                    int length = mSocket.EndReceive(result);
                    if (length == 0)    //对方关闭了连接
                    {
                        OnDisconnected(-5);
                        return;
                    }
                    if (length > 0)
                    {
                        // When the chunk does not fit after the write position, Compact is called
                        // first to make room.
                        if (mRecvBuffer.BytesRemaining < length)
                        {
                            mRecvBuffer.Compact();
                        }

                        // Writing moves Position, so it is saved and restored to leave the read
                        // position at the first unparsed byte for ReceiveData.
                        int position = mRecvBuffer.Position;
                        mRecvBuffer.Write(bytes, length, mRecvBuffer.BytesAvailable);
                        mRecvBuffer.Position = position;

                        ReceiveData();
                    }
                    mSocket.BeginReceive(bytes, 0, MAX_READ_BUFFER_SIZE, SocketFlags.None, new AsyncCallback(ReceiveCallback), state);
                }
                catch
                {
                    OnDisconnected(-4);
                }
            }
        }

        /// <summary>
        /// Parses frames while a full 8-byte head is buffered. An incoming length covers Sn, Dest,
        /// Cmd, Time and a 4-byte zip flag, 24 bytes in all, plus the body, so a length of 124
        /// gives a 100-byte body. A length below 24 or above 409592 discards the whole buffer with
        /// error -3.
        /// </summary>
        private void ReceiveData()
        {
            while(mRecvBuffer.BytesAvailable >= HEAD_LENGTH)
            {
                Int32 head;
                mRecvBuffer.Read(out head);
                if(head != PACKAGE_HEAD)
                {
                    //非法包
                    continue;
                }

                Int32 length;   //数据包长度
                mRecvBuffer.Read(out length);
                if (length < 24 || length > MAX_RECV_BUFFER_SIZE - HEAD_LENGTH)
                {
                    //包长度非法,丢弃已接收数据
                    mRecvBuffer.Clear();
                    OnReceiveFailed(-3);
                    break;
                }
                if (mRecvBuffer.BytesAvailable < length)
                {
                    //继续等待数据
                    mRecvBuffer.Position = mRecvBuffer.Position - HEAD_LENGTH;//重置读取指针
                    break;
                }

                // The lock is re-entrant, so taking it again while ReceiveCallback already holds
                // it does not block.
                lock (mLocker)
                {
                    try
                    {
                        SocketProtocol protocol = new SocketProtocol();
                        protocol.Status = (Int32)EReplyStatus.Received;

                        mRecvBuffer.Read(out protocol.Sn);      //序列号
                        mRecvBuffer.Read(out protocol.Dest);	//消息模块
                        mRecvBuffer.Read(out protocol.Cmd);	    //命令ID
                        mRecvBuffer.Read(out protocol.Time);    //接收时间

                        Int32 zip;      //是否被压缩
                        Byte[] bytes;   //消息体
                        mRecvBuffer.Read(out zip);              //压缩格式
                        mRecvBuffer.Read(out bytes, length - 24);//正文

                        //被压缩
                        if(zip == 1 || zip == 3)
                        {
                            using (MemoryStream memory = new MemoryStream(bytes))
                            {
                                int size = 0;
                                MemoryStream ms = new MemoryStream();
                                // Decompressed chunks are read into the original body array,
                                // reused as scratch space, and gathered in ms, which then replaces
                                // bytes.
                                GZipInputStream gzipStream = new GZipInputStream(memory, (int)memory.Length);							
                                while((size = gzipStream.Read(bytes, 0, bytes.Length)) > 0)
                                {
                                    ms.Write(bytes, 0, size);
                                }
                                bytes = ms.ToArray();
                                ms.Dispose();
                                gzipStream.Dispose();
                            }
                        }

                        //0:clr序列化协议，1:clr序列化并压缩，2:PB序列化协议，3:PB序列化并压缩
                        if(zip == 0 || zip == 1)    //clr映射的asobject
                        {
                            //反序列化
                            protocol.Response = AMFCoder.Decode(bytes);
                        }
                        else                        //pb映射的任意类
                        {
                            //反序列化
                            string key = protocol.Dest + "-" + protocol.Cmd;
                            // The type is looked up by "Dest-Cmd"; for example, Dest 3 and Cmd 15
                            // give "3-15". An unregistered key reports error -2, and since this
                            // frame's bytes are already consumed, parsing moves on to the next
                            // frame.
                            if (!mProtocols.ContainsKey(key))
                            {
                                OnReceiveFailed(-2);
                                continue;
                            }
                            
                            // The decoded object is wrapped in an ASObject under the key "data".
                            object proto = ProtobufCoder.Decode(bytes, mProtocols[key]);
                            ASObject response = new ASObject();
                            response["data"] = proto;
                            protocol.Response = response;
                        }
                        mRecvQueue.Enqueue(protocol);
                    }
                    catch
                    {
                        OnReceiveFailed(-1);
                    }
                }
            }
        }

        /// <summary>
        /// Runs inside ConnectCallback's lock. It enqueues the success event for Update and calls
        /// PushMessage(null), which adds nothing but starts sending any message queued before the
        /// connection completed.
        /// </summary>
        private void OnConnected()
        {
            lock (mLocker)
            {
                mStatus = ENetStatus.Connected;

                SocketProtocol protocol = new SocketProtocol();
                protocol.Status = (Int32)EReplyStatus.ConnectSucceed;
                mRecvQueue.Enqueue(protocol);

                PushMessage(null);
            }
        }

        /// <summary>
        /// Only marks the state and queues the event with the error code in Sn; the socket stays
        /// open until Stop. Codes -1 and -2 come from sending, -3 and -4 from reading, and -5 from
        /// a peer close.
        /// </summary>
        private void OnDisconnected(Int32 error)
        {
            lock (mLocker)
            {
                mStatus = ENetStatus.Disconnected;

                SocketProtocol protocol = new SocketProtocol();
                protocol.Status = (Int32)EReplyStatus.Disconnected;
                protocol.Sn = error;
                mRecvQueue.Enqueue(protocol);
            }
        }

        /// <summary>
        /// Clear empties both queues first, so pending events and unsent messages are dropped and
        /// this failure is the only entry left for Update. Codes: 0 socket creation, -1 resolve or
        /// BeginConnect, -2 EndConnect, -3 timeout.
        /// </summary>
        private void OnConnectFailed(Int32 error)
        {
            lock (mLocker)
            {
                Clear();
                mStatus = ENetStatus.ConnectFailed;

                SocketProtocol protocol = new SocketProtocol();
                protocol.Status = (Int32)EReplyStatus.ConnectFailed;
                protocol.Sn = error;
                mRecvQueue.Enqueue(protocol);
            }
        }

        /// <summary>
        /// Codes: -1 exception while decompressing or decoding, -2 unregistered protobuf key, -3
        /// invalid frame length.
        /// </summary>
        private void OnReceiveFailed(Int32 error)
        {
            lock (mLocker)
            {
                SocketProtocol protocol = new SocketProtocol();
                protocol.Status = (Int32)EReplyStatus.ReceiveFailed;
                protocol.Sn = error;
                mRecvQueue.Enqueue(protocol);
            }
        }

        /// <summary>
        /// The first registration for a key wins, and later ones and null types are ignored. Keys
        /// must match the "Dest-Cmd" form that ReceiveData builds.
        /// </summary>
        public void RegisterProtocol(String key, Type type)
        {
            if (!mProtocols.ContainsKey(key) && type != null)
            {
                mProtocols.Add(key, type);
            }
        }
        
        //=======================外部方法==============================

        public void Start(String host, Int32 port)
        {
            lock (mLocker)
            {
                // A repeat call with the same host and port while connecting or connected does
                // nothing; a different endpoint tears the old socket down first.
                if (mStatus == ENetStatus.Connecting || mStatus == ENetStatus.Connected)
                {
                    if (mHost == host && mPort == port)
                    {
                        return;
                    }
                    Stop();
                }

                // After a failure or disconnect, Stop resets the status to Uninitialized, so the
                // steps below build a fresh socket and reconnect.
                if (mStatus == ENetStatus.ConnectFailed || mStatus == ENetStatus.Disconnected)
                {
                    Stop();
                }

                mHost = host;
                mPort = port;
                // Initialize can fail and set ConnectFailed, in which case Connect is skipped.
                if (mStatus == ENetStatus.Uninitialized)
                {
                    Initialize();
                }
                if (mStatus == ENetStatus.Initialized)
                {
                    Connect();
                }
            }
        }

        /// <summary>
        /// Nulling mSocket makes any callback still pending on the closed socket see a mismatched
        /// state and return. Shutdown is called only on a connected socket.
        /// </summary>
        public void Stop()
        {
            lock (mLocker)
            {
                Clear();

                if (mSocket != null)
                {
                    if (mSocket.Connected)
                    {
                        mSocket.Shutdown(SocketShutdown.Both);
                    }
                    mSocket.Close();
                    mSocket = null;
                }

                mStatus = ENetStatus.Uninitialized;
            }
        }

        /// <summary>
        /// Takes no lock of its own; its callers here, Stop and OnConnectFailed, already hold
        /// mLocker. Dropping mSendAsyncResult lets a later PushMessage send again.
        /// </summary>
        public void Clear()
        {
            mSendBuffer.Clear();
            mSendQueue.Clear();

            mRecvBuffer.Clear();
            mRecvQueue.Clear();

            if (mSendAsyncResult != null)
            {
                mSendAsyncResult.AsyncWaitHandle.Close();
                mSendAsyncResult = null;
            }
        }

        /// <summary>
        /// Messages pushed before the connection completes stay queued, and a null message only
        /// tries to start sending. A send starts only when none is in flight; later messages follow
        /// from SendCallback.
        /// </summary>
        public void PushMessage(SocketProtocol message)
        {
            lock (mLocker)
            {
                if (message != null)
                {
                    mSendQueue.Enqueue(message);
                }

                if (mSendAsyncResult == null && mSendQueue.Count > 0 && mStatus == ENetStatus.Connected)
                {
                    Send(mSendQueue.Dequeue());
                }
            }
        }

        //主逻辑调用
        public void Update(float deltaTime)
        {
            lock (mLocker)
            {
                //连接超时
                if (mStatus == ENetStatus.Connecting)
                {
                    // deltaTime is summed in seconds against the 10-second limit; at 0.02 per
                    // call, the limit passes after about 500 calls.
                    mConnectWaitTime += deltaTime;
                    if (mConnectWaitTime > MAX_CONNECT_WAIT_TIME)
                    {
                        mListener.OnLog("连接超时!!");
                        // Stop comes first so a late ConnectCallback is ignored. OnConnectFailed
                        // then clears the queues and enqueues error -3, which the dequeue below
                        // delivers in this same call.
                        Stop();
                        OnConnectFailed(-3);
                    }
                }

                //将消息返回给用户
                if (mRecvQueue.Count > 0)
                {
                    // Only one entry is handed over per Update call, so a burst of frames reaches
                    // the listener one entry per call.
                    SocketProtocol protocol = mRecvQueue.Dequeue();
                    switch ((EReplyStatus)protocol.Status)
                    {
                        case EReplyStatus.Sent: mListener.OnSend(protocol); break;
                        case EReplyStatus.Received: mListener.OnReceive(protocol); break;
                        case EReplyStatus.ReceiveFailed:
                            mListener.OnLog("数据读取失败!! error:" + protocol.Sn);
                            mListener.OnReceiveFailed(protocol.Sn);
                            break;
                        case EReplyStatus.ConnectFailed:
                            mListener.OnLog("连接失败!! error:" + protocol.Sn);
                            mListener.OnConnectFailed(protocol.Sn);
                            break;
                        case EReplyStatus.ConnectSucceed:
                            mListener.OnLog("连接成功...");
                            mListener.OnConnected();
                            break;
                        case EReplyStatus.Disconnected:
                            mListener.OnLog(string.Format("连接断开 ErrorID:{0}", protocol.Sn));
                            mListener.OnDisconnected();
                            break;
                    }
                }
            }
        }

        public enum ENetStatus  //网络连接状态
        {
            Uninitialized,      //未初始化
            Initialized,        //已初始化
            Connecting,         //连接中
            Connected,          //已连接
            ConnectFailed,      //连接失败
            Disconnected,       //连接断开
        }

        /// <summary>
        /// Kind of each receive-queue entry, stored as an int in SocketProtocol.Status and switched
        /// on by Update.
        /// </summary>
        public enum EReplyStatus
        {
            ConnectFailed,
            ConnectSucceed,
            Sent,
            Received,
            ReceiveFailed,
            Disconnected,
        }
    }

    /// <summary>
    /// Carries both outgoing requests and queued events; for event entries, only Status and Sn are
    /// set.
    /// </summary>
    public class SocketProtocol
    {
        public int Status;//网络状态
        public int Sn;//序号,(如果发生错误，这里返回errorID)
        public int Dest; //服务类型
        public int Cmd;//命令ID，这个ID定义分配到每个模块自行定义
        public long Time;//请求时间
        public byte[] Request; //消息体
        public object Response;
    }
}
