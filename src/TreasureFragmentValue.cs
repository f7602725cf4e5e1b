/// <summary>
/// A treasure fragment; item_id is its XmlItemTreasureFragment row.
/// </summary>
public class TreasureFragmentValue
{
    public int item_id;
}
