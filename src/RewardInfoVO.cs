/// <summary>
/// One sweep result of a dungeon (DungeonModel): fixed rewards, spoils and lucky drops.
/// </summary>
public class RewardInfoVO
{
    public FubenRewardVO[] rewardinfo;
    public FubenRewardVO[] spoils;
    public FubenRewardVO[] luckyinfo;
}
