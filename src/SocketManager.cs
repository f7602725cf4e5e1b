using System;
using System.Collections.Generic;
using Network;
using UnityEngine;

/// <summary>
/// The game's connection to its server: requests go out as AMF with a rising sn, and each reply goes to
/// the callbacks registered for its (dest, cmd), with the request that had its sn. A hidden object
/// pumps the client every frame.
/// </summary>
public class SocketManager : ISocketListener
{
    private static SocketManager mInstance;

    private SocketClient mClient;
    private Pump mPump;
    private int mSn;
    private Dictionary<int, ASObject> mRequests = new Dictionary<int, ASObject>();
    private Dictionary<string, List<SocketCallback>> mCallbacks = new Dictionary<string, List<SocketCallback>>();

    private SocketManager()
    {
        mClient = new SocketClient(this);
    }

    public static SocketManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new SocketManager();
        }
        if (mInstance.mPump == null)
        {
            GameObject go = new GameObject("SocketManager");
            UnityEngine.Object.DontDestroyOnLoad(go);
            mInstance.mPump = go.AddComponent<Pump>();
        }
        return mInstance;
    }

    /// <summary>
    /// Connects; requests pushed before the connection completes are sent once it does.
    /// </summary>
    public void Start(string host, int port)
    {
        mClient.Start(host, port);
    }

    /// <summary>
    /// Closes the connection and forgets the requests waiting for replies, the callbacks and protocols: the
    /// models that registered them are dropped with it (GameManager.ReturnLogin) and register again when
    /// made. A new client takes over, so what the closed socket still reports goes nowhere.
    /// </summary>
    public void Stop()
    {
        mClient.Stop();
        mClient = new SocketClient(this);
        mRequests.Clear();
        mCallbacks.Clear();
    }

    public void PushMessage(int module, int command)
    {
        PushMessage(module, command, null);
    }

    public void PushMessage(int module, int command, ASObject data)
    {
        if (data == null)
        {
            data = new ASObject();
        }
        SocketProtocol protocol = new SocketProtocol();
        protocol.Sn = ++mSn;
        protocol.Dest = module;
        protocol.Cmd = command;
        protocol.Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        protocol.Request = AMFCoder.Encode(data);
        mRequests[protocol.Sn] = data;
        mClient.PushMessage(protocol);
    }

    public void RegisterCallback(int module, int command, SocketCallback callback)
    {
        RegisterCallback(module, command, callback, true);
    }

    /// <summary>
    /// The callback gets every reply on (module, command) until Stop; several may share one pair. Every
    /// caller registers once, in its model's constructor, and expects every later reply (the ones without
    /// the flag too, pushes included), so always changes nothing.
    /// </summary>
    public void RegisterCallback(int module, int command, SocketCallback callback, bool always)
    {
        string key = module + "-" + command;
        List<SocketCallback> list;
        if (!mCallbacks.TryGetValue(key, out list))
        {
            list = new List<SocketCallback>();
            mCallbacks[key] = list;
        }
        list.Add(callback);
    }

    /// <summary>
    /// Replies on (module, command) that come as protobuf are decoded as protocolType, under "data".
    /// </summary>
    public void RegisterProtocol(int module, int command, Type protocolType)
    {
        mClient.RegisterProtocol(module + "-" + command, protocolType);
    }

    #region ISocketListener

    public void OnLog(string message)
    {
        Logger.Log(message);
    }

    public void OnSend(SocketProtocol protocol)
    {
    }

    public void OnReceive(SocketProtocol protocol)
    {
        ASObject request;
        if (!mRequests.Remove(protocol.Sn, out request))
        {
            request = new ASObject();
        }

        List<SocketCallback> list;
        if (!mCallbacks.TryGetValue(protocol.Dest + "-" + protocol.Cmd, out list))
        {
            Logger.Log("没有处理的消息: " + protocol.Dest + "-" + protocol.Cmd);
            return;
        }
        ASObject response = protocol.Response as ASObject;
        foreach (SocketCallback callback in list.ToArray())
        {
            callback(response, request);
        }
    }

    public void OnReceiveFailed(int error)
    {
    }

    public void OnConnectFailed(int error)
    {
        // A failed client starts again only from stopped.
        mClient.Stop();
        ConnectAlert.Hide();
        Alert.Show("连接服务器失败!");
    }

    public void OnConnected()
    {
        ConnectAlert.Hide();
    }

    public void OnDisconnected()
    {
        // A disconnected client starts again only from stopped.
        mClient.Stop();
        Alert.Show("与服务器断开连接!");
    }

    #endregion

    private class Pump : MonoBehaviour
    {
        private void Update()
        {
            mInstance.mClient.Update(Time.deltaTime);
        }
    }
}
