/// <summary>
/// A costume entry, which EquipDressValueComparer orders by XmlDress quality, then item_id, then
/// etid.
/// </summary>
public class EquipDressValue
{
    public int etid;
    public int item_id;
    public int is_on;                       //1 while worn
}
