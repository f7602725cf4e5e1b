/// <summary>
/// One entry of the guild's dragon-orb grab log, from the 9/32 reply's logList.
/// </summary>
public class GrabLogValue
{
    public int dragon_num;
    public int dragon_type;
    public string enemy_family_name;
    public string fight_side;
    public string nickname;
    public long time;
    public int win_flag;
}
