/// <summary>
/// Config-table row: one rune stone kind.
/// </summary>
public class XmlFushi
{
    public string name;
    public string head_icon;
    public int quality;
    public int minor_type;
    public int suit;
    public int sell_able;
    public int sell_num;
    public string stat_max;
}
