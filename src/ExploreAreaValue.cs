/*
 * The running exploration, which refreshes update in place: its times and counts change and newer
 * eventlist entries are appended by idx.
 */
using System.Collections.Generic;

public class ExploreAreaValue
{
    public int adv_cout;
    public int area_id;
    public int battle_num;
    public int ctime;
    public List<ExploreEventValue> eventlist;
    public int nexttime;
}
