/// <summary>
/// Config-table row: one entry of the become-strong guide.
/// </summary>
public class XmlBestrong
{
    public string module_name;
    public int module_type;
    public int level_limit;
    public int show_icon;
    public int sort;
    public string info;
    public string item_info;
}
