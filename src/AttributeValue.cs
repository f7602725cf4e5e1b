public class AttributeValue
{
    public int damage;
    public int hp;
    public int magDefend;
    public int phyDefend;
}
