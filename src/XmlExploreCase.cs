/// <summary>
/// Config-table row: one explore event.
/// </summary>
public class XmlExploreCase
{
    public string name;
    public int type_id;
    public int quality;
    public string boss_img;
    public string mon_power;
    public string case_dec;
}
