namespace Network
{
    /// <summary>
    /// Receives what SocketClient hands back on the main thread, from SocketClient.Update.
    /// </summary>
    public interface ISocketListener
    {
        void OnLog(string message);
        void OnSend(SocketProtocol protocol);
        void OnReceive(SocketProtocol protocol);
        void OnReceiveFailed(int error);
        void OnConnectFailed(int error);
        void OnConnected();
        void OnDisconnected();
    }
}
