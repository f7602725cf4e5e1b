/// <summary>
/// Config-table row: one equipment fragment: how many make the equipment.
/// </summary>
public class XmlItemFragment
{
    public int need_part;
}
