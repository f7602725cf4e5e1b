/// <summary>
/// An item_id with its num, both ints.
/// </summary>
public class DirectValue
{
    public int item_id;
    public int num;
}
