/// <summary>
/// One line of the wishing broadcast (UIWishingBroadcastItemRenderer).
/// </summary>
public class WishingBoardcastItemRendererValue
{
    public string boardcast;
}
