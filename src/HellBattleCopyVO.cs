/// <summary>
/// One hell-battle copy entry: its boss, name, stars, type level and coin worth.
/// </summary>
public class HellBattleCopyVO
{
    public int boss_ID;
    public string hell_head;
    public int hell_id;
    public string name;
    public int star;
    public int type_level;
    public int worth_coin;
}
