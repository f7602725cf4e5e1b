/// <summary>
/// Pairs a hero_id with a troops_num integer, as plain data with no behaviour.
/// </summary>
public class ExplainHeroValue
{
    public int hero_id;
    public int troops_num;
}
