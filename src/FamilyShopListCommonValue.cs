/// <summary>
/// One entry of the guild shop's personal stock, with the player's daily limit and the shop level it needs.
/// </summary>
public class FamilyShopListCommonValue
{
    public int buy_num;
    public int can_buy;
    public int id;
    public int limit;
    public int need_level;
    public int now_level;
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
