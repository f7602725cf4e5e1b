/// <summary>
/// Config-table row: the gifts of a VIP level.
/// </summary>
public class XmlVip
{
    public string VIP_gift;
}
