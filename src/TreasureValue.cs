/// <summary>
/// One treasure the player owns: etid its own id, item_id its XmlItemTreasure row, hpos the hero slot
/// wearing it (0 when none).
/// </summary>
public class TreasureValue
{
    public int etid;
    public int item_id;
    public int level;
    public int refine;
    public int hpos;
}
