/// <summary>
/// Config-table row: one explore-shop exchange.
/// </summary>
public class XmlExploreShop
{
    public int id;
    public string name;
    public string exchage_things;
    public int exchange_cost;
}
