/// <summary>
/// Three public int fields, exid, num and reputation, with no behaviour.
/// </summary>
public class ArenaGoodsValue
{
    public int exid;
    public int num;
    public int reputation;
}
