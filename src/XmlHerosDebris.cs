/// <summary>
/// Config-table row: one hero fragment: how many make the hero.
/// </summary>
public class XmlHerosDebris
{
    public int compose_num;
}
