/// <summary>
/// Plain member record keyed by user_id, with nickname, level, contribute, family_place and other
/// integers.
/// </summary>
public class FamilyMemberInfoValue
{
    public int btscore;
    public string build_str;
    public int contribute;
    public int family_place;
    public int hero_id;
    public int level;
    public string nickname;
    public int onls;
    public int order_num;
    public int user_id;
}
