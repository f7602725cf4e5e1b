/// <summary>
/// A ranking row: rank, player, family, level and hurt_hp.
/// </summary>
public class BossBattleTopListVO
{
    public string family_name;
    public int hurt_hp;
    public int level;
    public string nickname;
    public int rank;
    public int user_id;
}
