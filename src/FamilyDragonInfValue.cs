/// <summary>
/// Plain record keyed by family_id and family_name, with level and several integer counters.
/// </summary>
public class FamilyDragonInfValue
{
    public int battle_num;
    public int crew_num;
    public int defend_rate;
    public int dragon_ball_num;
    public int family_id;
    public string family_name;
    public int level;
}
