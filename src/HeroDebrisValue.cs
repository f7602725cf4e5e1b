/// <summary>
/// Holds an id and a count as plain public fields, with no logic.
/// </summary>
public class HeroDebrisValue
{
    public int id;
    public int num;
}
