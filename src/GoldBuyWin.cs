/// <summary>
/// The box that offers a VIP purchase for gold (a demon-tower reset, a dungeon or hell-battle
/// attempt): its price, how many the player has bought today of how many the VIP level allows; the
/// handler gets the clicked button.
/// </summary>
public class GoldBuyWin
{
    public static void Show(VipPreBuyData data, AlertType type, object obj, AlertHandler handler)
    {
        Alert.Show("是否花费" + data.gold + "元宝购买一次？\n今日已购买" + data.has_buy + "/" + data.max_buy + "次（VIP" + data.vip_lv + "）",
            string.Empty, type, obj, handler);
    }
}
