namespace Engine
{
    /// <summary>
    /// The commands of the server's pushes (ENetThreadCmdType.Push): the end of a demon-tower sweep.
    /// </summary>
    public static class NetPushModuleCmd
    {
        public const int TowerWipeEnd = 110;
    }
}
