/// <summary>
/// Config-table row: one arena exchange.
/// </summary>
public class XmlRankingExchange
{
    public string exchage_things;
    public int exchange_cost;
    public int exchange_cost_hz;
    public int times_limit;
    public int times_limit_every;
}
