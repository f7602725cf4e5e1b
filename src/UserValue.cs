/// <summary>
/// The player, as the enter reply's playerVO sends it (GlobalModel.InitUser).
/// </summary>
public class UserValue
{
    public int id;
    public string nickname;
    public int hero_id;
    public int level;
    public int vip_lv;
    public int gold;
    public int silver;
    public int endurace;
    public int endu_max;
    public int orders;
    public int service_gift;
    public string family_name;
    public int family_place;
    public int OpenGenuineCount;
    public int[] ext_icon;                  //flags of the feature icons, indexed by feature
    public int partner_num;                 //partner (助阵) slots open in the lineup

    /// <summary>
    /// The partner slots open in the lineup; the callers pass -1, for all of them.
    /// </summary>
    public int GetLineupPartnerCount(int pos)
    {
        return partner_num;
    }
}
