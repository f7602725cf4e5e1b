/// <summary>
/// One entry of the guild's own shop stock: item id, count, price in contribution and the guild's daily limit.
/// </summary>
public class FamilyShopListValue
{
    public int id;
    public int limit;
    public int num;
    public int price;

    /// <summary>
    /// The item as the goods renderers show it.
    /// </summary>
    public object ToValue()
    {
        DirectValue direct = new DirectValue();
        direct.item_id = id;
        direct.num = num;
        return direct;
    }
}
