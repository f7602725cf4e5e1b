/// <summary>
/// What buying a hell-battle attempt offers (33-8): its price, how many the player bought today of
/// how many the VIP level allows.
/// </summary>
public class HellBattleBuyVO : VipPreBuyData
{
}
