/// <summary>
/// Three integer fields, gold, num and proc_count, with no behaviour.
/// </summary>
public class DungeonGoldBuyFightData
{
    public int gold;
    public int num;
    public int proc_count;
}
