/// <summary>
/// A backup equipment wrapped for the smelt selection.
/// </summary>
public class CopyEquipValue
{
    public int etid;
    public int item_id;

    public void copy(EquipValue value)
    {
        etid = value.etid;
        item_id = value.item_id;
    }
}
