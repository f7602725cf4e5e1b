/// <summary>
/// Config-table row: one consumable item.
/// </summary>
public class XmlItemDirect
{
    public int id;
    public string name;
    public string info;
    public int quality;
    public int minor_type;
    public string head_icon;
}
