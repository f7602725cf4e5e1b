/// <summary>
/// Holds an id and a finish value as plain public fields.
/// </summary>
public class List_scoreValue
{
    public int finish;
    public int id;
}
