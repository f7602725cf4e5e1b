/// <summary>
/// A stack of tactics fragments the player owns: etid its own id, item_id its XmlFormationFragment row.
/// </summary>
public class TacticsFragmentValue
{
    public int etid;
    public int item_id;
    public int num;
}
