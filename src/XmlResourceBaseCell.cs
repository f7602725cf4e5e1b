/// <summary>
/// Config-table row: one resource kind (silver, gold, ...).
/// </summary>
public class XmlResourceBaseCell
{
    public int id;
    public string name;
    public int quality;
    public string head_icon;
}
