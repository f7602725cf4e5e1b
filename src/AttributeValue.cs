/// <summary>
/// Plain data holder of four float stats: damage, hp, magDefend and phyDefend.
/// </summary>
public class AttributeValue
{
    public float damage;
    public float hp;
    public float magDefend;
    public float phyDefend;
}
