/// <summary>
/// Plain record keyed by userid, with nickname, cur_num, max_num, level and pri integers.
/// </summary>
public class FamilySmallTeamValue
{
    public int battle_num;
    public int cur_num;
    public int hero_id;
    public int level;
    public int max_num;
    public string nickname;
    public int pri;
    public int userid;
}
