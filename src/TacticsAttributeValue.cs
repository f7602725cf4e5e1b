/// <summary>
/// One attribute of a tactics or a stone: type its XmlNumericBaseCell id, value its amount, cu the
/// amount of one step, change the gain against the active tactics.
/// </summary>
public class TacticsAttributeValue
{
    public int type;
    public float value;
    public float cu;
    public int change;
}
