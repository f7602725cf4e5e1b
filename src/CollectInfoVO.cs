/// <summary>
/// A collect entry: id, type, buff, need_num, sliver and activate.
/// </summary>
public class CollectInfoVO
{
    public int activate;
    public string buff;
    public int id;
    public int need_num;
    public int sliver;
    public string type;
}
