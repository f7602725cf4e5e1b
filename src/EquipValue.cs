public class EquipValue
{
    public int etid;
    public int item_id;
    public int level;
    public Unnamed_PropertyAdd property_add;
}
