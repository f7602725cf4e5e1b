/// <summary>
/// One build entry: id, build_exp, per_offer and the costs g_cost and s_cost.
/// </summary>
public class BuildInfoValue
{
    public int build_exp;
    public int g_cost;
    public int id;
    public int per_offer;
    public int s_cost;
}
