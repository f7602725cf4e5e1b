/// <summary>
/// Config-table row: one guild dungeon.
/// </summary>
public class XmlBpDungeon
{
    public int id;
    public string name;
    public string cover_image;
    public string army_show;
    public int next_bpdungeon;
    public int open_bpdungeon_lv;
}
