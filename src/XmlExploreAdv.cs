/// <summary>
/// Config-table row: one explore adventure.
/// </summary>
public class XmlExploreAdv
{
    public string name;
    public string dec;
    public string select_dec;
}
