/// <summary>
/// Config-table row: one activity dungeon.
/// </summary>
public class XmlActivityDungeon
{
    public string name;
    public string cover_image;
    public int open_lv;
}
