/// <summary>
/// What a VIP purchase of extra attempts offers (DungeonModel, LockDemonTowerModel): price, bought and
/// allowed counts at the player's VIP level.
/// </summary>
public class VipPreBuyData
{
    public int type;
    public int gold;
    public int has_buy;
    public int max_buy;
    public int vip_lv;
}
