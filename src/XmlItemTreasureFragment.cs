/// <summary>
/// Config-table row: one treasure fragment.
/// </summary>
public class XmlItemTreasureFragment
{
    public string info;
}
