/// <summary>
/// A battle report row, whose btime DoCheckReport sends to fetch the replay.
/// </summary>
public class ExploreReportValue
{
    public int ak_hero_id;
    public string ak_name;
    public long btime;
    public int df_hero_id;
    public string df_name;
    public int etype;
    public int win;
}
