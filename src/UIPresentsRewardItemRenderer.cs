/// <summary>
/// One reward of the box presents (BoxPresentsController's "PresentsRewardItemRenderer"): the goods
/// icon, showing the ResourceValue's name and count.
/// </summary>
public class UIPresentsRewardItemRenderer : UIGoodsItemRenderer
{
}
