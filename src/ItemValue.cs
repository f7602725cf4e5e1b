/// <summary>
/// Holds a count, an id and a type as plain public fields, with no logic.
/// </summary>
public class ItemValue
{
    public int count;
    public int id;
    public int type;
}
