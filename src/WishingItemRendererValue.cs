/// <summary>
/// One digit cell of the wishing gold counter (UIWishingGoldCellItemRenderer): gold is the digit, or
/// "-" for none.
/// </summary>
public class WishingItemRendererValue
{
    public string gold;
    public bool isOld;
}
