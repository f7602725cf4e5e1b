/// <summary>
/// Plain record of a user_id with nickname, hero_id, level, btscore and order_num.
/// </summary>
public class FamilyAuditValue
{
    public int btscore;
    public int hero_id;
    public int level;
    public string nickname;
    public int order_num;
    public int user_id;
}
