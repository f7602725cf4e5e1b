/// <summary>
/// One row of a dungeon ranking list: the player, their hero, level, stars and order.
/// </summary>
public class FubenOrderListVO
{
    public int battle_num;
    public int cuser_id;
    public int hero_id;
    public int level;
    public int max_fuben_id;
    public string name;
    public int order;
    public int star;
    public int type;
}
