/// <summary>
/// Boss status data: left_time, time_list and last_win_name as a LastWinInfo.
/// </summary>
public class BossBattleVO
{
    public LastWinInfo last_win_name;
    public int left_time;
    public string time_list;
}
