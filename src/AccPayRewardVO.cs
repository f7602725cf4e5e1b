/// <summary>
/// One row of the accumulated-recharge list (25/4): gold is the recharge total the row asks for, which a
/// claim (25/5) sends back as "gold".
/// </summary>
public class AccPayRewardVO
{
    public int gold;
}
