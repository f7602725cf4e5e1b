namespace Engine
{
    /// <summary>
    /// Socket modules as an enum: Push is the module of the server's own messages (100, as the boss
    /// battles' pushes 100-105 ... 100-118).
    /// </summary>
    public enum ENetThreadCmdType
    {
        Push = 100,
    }
}
