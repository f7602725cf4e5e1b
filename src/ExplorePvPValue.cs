/// <summary>
/// PvP section of ExploreTotalValue, holding one win and one lost PvPRecord.
/// </summary>
public class ExplorePvPValue
{
    public PvPRecord lost;
    public PvPRecord win;
}
