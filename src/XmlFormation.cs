/// <summary>
/// Config-table row: one tactics (formation).
/// </summary>
public class XmlFormation
{
    /// <summary>
    /// Each column is a public field, so GetField lookups by name, like TableName's and
    /// XmlBpMenbers.GetValue's, can read it.
    /// </summary>
    public string name;
    public int quality;
    public string desc;
    public string re_desc;
    public string head_icon;
    public string body_img;
    public string formation_type;
    public string formation_att;
    public string swing_type;
    public int fragment_nums;
    public int levelup_exp;
    public int max_level;
}
