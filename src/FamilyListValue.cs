/// <summary>
/// Plain guild list row: family_id, family_name, level, cur_player and max_player, owner_name,
/// outside_desc and a few other integers.
/// </summary>
public class FamilyListValue
{
    public int cur_player;
    public int family_id;
    public string family_name;
    public int have_apply;
    public int index;
    public int level;
    public int max_player;
    public string outside_desc;
    public int own_lv;
    public string owner_name;
}
