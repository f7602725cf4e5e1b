/// <summary>
/// A desc string with hero_id and level integers and a double mtime.
/// </summary>
public class FamilyHistoryInfoValue
{
    public string desc;
    public int hero_id;
    public int level;
    public double mtime;
}
