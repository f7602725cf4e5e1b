/// <summary>
/// Fields only; property_add stays null until assigned.
/// </summary>
public class EquipValue
{
    public int etid;
    public int item_id;
    public int level;
    public int hpos;                        //slot of the hero wearing it, 0 when none
    public PropertyAdd property_add;
}
