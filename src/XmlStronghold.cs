/// <summary>
/// Config-table row: one dungeon stronghold and what follows it.
/// </summary>
public class XmlStronghold
{
    public int fight_times;
    public int next_mission_id;
    public int next_stronghold;
    public int next_elite_dungeon_id;
}
