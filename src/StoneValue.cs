/// <summary>
/// One rune stone the player owns: etid its own id, item_id its XmlFushi row, suit the tactics slot it
/// sits in (0 when free), is_can 1 while it can be identified, wash_add its washed attributes.
/// </summary>
public class StoneValue
{
    public int etid;
    public int item_id;
    public int level;
    public int num;
    public int suit;
    public int is_can;
    public TacticsAttributeValue[] wash_add;
}
