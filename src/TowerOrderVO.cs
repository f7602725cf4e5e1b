/// <summary>
/// One row of the demon-tower ranking (LockDemonTowerModel).
/// </summary>
public class TowerOrderVO
{
    public int order;
    public int cuser_id;
    public string nickname;
    public int hero_id;
    public int level;
    public int floor;
    public int battle_num;
    public int type;
}
