/// <summary>
/// Four public int fields with no behaviour of their own.
/// </summary>
public class ArenaAthleticsValue
{
    public int medal;
    public int order_num;
    public int refeash_gold;
    public int score;
}
