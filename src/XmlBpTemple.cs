/// <summary>
/// Config-table row: the guild temple by level: the contribution one worship costs.
/// </summary>
public class XmlBpTemple
{
    public string gx_cost;
}
