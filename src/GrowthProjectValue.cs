/// <summary>
/// The growth project's buy and get values, with its list as one string.
/// </summary>
public class GrowthProjectValue
{
    public int buy;
    public int get;
    public string list;
}
