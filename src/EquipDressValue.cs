public class EquipDressValue
{
    public int etid;
    public int item_id;
}
