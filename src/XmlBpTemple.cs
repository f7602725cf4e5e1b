/// <summary>
/// Config-table row: the guild temple by level (id): the contribution one worship costs, and the goods
/// it gives ("bid,id,num|bid,id,num").
/// </summary>
public class XmlBpTemple
{
    public int id;
    public string gx_cost;
    public string reward;
}
