/// <summary>
/// Plain holder that pairs an item_id with a num count and has no logic.
/// </summary>
public class EquipFragmentValue
{
    public int item_id;
    public int num;
}
