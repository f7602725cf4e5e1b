/// <summary>
/// Config-table row: one explore duration (Length in seconds) and its price.
/// </summary>
public class XmlExploreCost
{
    public int Length;
    public string price;
}
