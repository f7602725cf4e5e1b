/// <summary>
/// One dungeon's entry: whether it is open, cur_star of all_stars, and its NPC army info.
/// </summary>
public class FubenDungeonListVO
{
    public int all_stars;
    public int[] change;
    public int cur_star;
    public int dungeon_id;
    public int is_open;
    public DungeonNpcArmyInfoVO[] npc_info;
}
