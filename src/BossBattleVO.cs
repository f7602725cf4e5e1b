public class BossBattleVO
{
    public Unnamed_LastWinInfo last_win_name;
    public int left_time;
    public string time_list;
}
