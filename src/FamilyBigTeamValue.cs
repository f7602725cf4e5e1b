/// <summary>
/// Plain record of a team_id and teamname with cur_num, max_num, hero_id and level.
/// </summary>
public class FamilyBigTeamValue
{
    public int cur_num;
    public int hero_id;
    public int level;
    public int max_num;
    public int team_id;
    public string teamname;
}
