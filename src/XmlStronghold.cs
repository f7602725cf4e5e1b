/// <summary>
/// Config-table row: one dungeon stronghold, what each difficulty gives (soul1, silver1, star_desc1, ...)
/// and what follows it.
/// </summary>
public class XmlStronghold
{
    public int fight_times;
    public int next_mission_id;
    public int next_stronghold;
    public int next_elite_dungeon_id;
    public int[] soul;
    public int[] silver;
    public string[] star_desc;
}
