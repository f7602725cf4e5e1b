/// <summary>
/// Plain data holder of two ints, opponentid and order_num, with no logic.
/// </summary>
public class BattleArenaValue
{
    public int opponentid;
    public int order_num;
}
