public class HellBattleBuyVO
{
}
