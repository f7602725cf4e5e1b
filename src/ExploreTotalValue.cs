/// <summary>
/// The totals reply, with boss, common and PvP sections, passed on with GET_TOTAL.
/// </summary>
public class ExploreTotalValue
{
    public ExploreBossValue bosslist;
    public ExploreCommonValue commonlist;
    public ExplorePvPValue pvplist;
}
