/// <summary>
/// Config-table row: one dungeon: its nodes (cpoint1, 2, ...), stars and the next dungeon.
/// </summary>
public class XmlDungeon
{
    public int id;
    public string name;
    public string mission_show_name;
    public string mission_cover_image;
    public int level_limit1;
    public int all_stars;
    public string star_level;
    public int next_dungeon;
    public int[] cpoint;
}
