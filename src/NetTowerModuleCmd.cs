namespace Engine
{
    /// <summary>
    /// The commands of the demon-tower module (NetThreadCmdType.Tower): LockDemonTowerModel's requests
    /// and BattleModel's tower fight.
    /// </summary>
    public static class NetTowerModuleCmd
    {
        public const int List = 1;
        public const int Reset = 2;
        public const int Wipe = 3;
        public const int Rank = 4;
        public const int Buy = 5;
        public const int BreakWipe = 6;
        public const int PreBuy = 7;
        public const int BuyReset = 8;
        public const int Challenge = 9;
    }
}
