/// <summary>
/// Two ints for a hero: activate and is_have.
/// </summary>
public class DaoHengHeroValue
{
    public int activate;
    public int is_have;
}
