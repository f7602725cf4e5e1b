/// <summary>
/// Config-table row: one demon-tower floor.
/// </summary>
public class XmlTower
{
    public int tower_floor;
    public string tower_name;
    public string bg_show;
    public int cover_npc;
    public string victory_judge_desc;
    public string base_rewards;
    public int special;
    public int special_1;
    public string special_rewards;
}
