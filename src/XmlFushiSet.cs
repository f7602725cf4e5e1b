/// <summary>
/// Config-table row: one rune-stone set and its bonuses.
/// </summary>
public class XmlFushiSet
{
    public string suit;
    public string suit_desc;
}
