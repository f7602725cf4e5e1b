/// <summary>
/// Config-table row: one elite dungeon and what opens it.
/// </summary>
public class XmlEliteDungeon
{
    public string name;
    public string cover_image;
    public int open_mission_id;
    public int before_eliteid;
}
