/// <summary>
/// Config-table row: one hero.
/// </summary>
public class XmlHero
{
    /// <summary>
    /// The row is filled field by field from attributes of the same name, and Get&lt;XmlHero&gt;(7)
    /// looks it up by the id attribute text "7".
    /// </summary>
    public int id;
    public string name;
    public string info;
    public int quality;
    public int qualifications;
    public int gender;
    public string head_icon;
    public string halflen_img;
    public string body_img;
    public int awake_consume;
    public int decompose_able;
}
