/// <summary>
/// One player's entry in the hell-battle ranking: identity, level, floor and order.
/// </summary>
public class HellBattleRankVO
{
    public int floor;
    public string fname;
    public int hero_id;
    public int level;
    public string nickname;
    public int order_num;
    public int total_day;
    public int user_id;
}
