/// <summary>
/// Three public int fields, exid, extime and moretimes, with no behaviour.
/// </summary>
public class ArenaExchangeListValue
{
    public int exid;
    public int extime;
    public int moretimes;
}
