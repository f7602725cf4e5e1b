/// <summary>
/// Config-table row: one hell-battle copy: its difficulties (hell_difficulty_1, 2, ... as "name,star").
/// </summary>
public class XmlHellArmy
{
    public int id;
    public string hell_head;
    public string hell_level;
    public int boss_ID;
    public int worth_coin;
    public string[] hell_difficulty_;
}
