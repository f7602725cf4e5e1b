/// <summary>
/// Config-table row: the experience of each level (lv1, lv2, ...).
/// </summary>
public class XmlHeroLevelUp
{
    public int[] lv;
}
