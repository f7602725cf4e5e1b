/// <summary>
/// One exploration log entry, which SetArea appends when its idx exceeds the last one held.
/// </summary>
public class ExploreEventValue
{
    public int battle_num;
    public int etype_id;
    public int event_id;
    public string fn;
    public int hero_id;
    public int idx;
    public string reward;
    public string uname;
    public int win;
}
