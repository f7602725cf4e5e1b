/// <summary>
/// Config-table row: one treasure.
/// </summary>
public class XmlItemTreasure
{
    public int id;
    public string name;
    public string info;
    public int quality;
    public string head_icon;
    public int can_smelt;
    public string list_attribute1;
    public string list_attribute2;
}
