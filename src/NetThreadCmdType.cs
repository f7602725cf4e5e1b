namespace Engine
{
    /// <summary>
    /// The socket modules (dest) that are given by name: the demon tower (LockDemonTowerModel).
    /// </summary>
    public static class NetThreadCmdType
    {
        public const int Tower = 19;
    }
}
