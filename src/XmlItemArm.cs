/// <summary>
/// Config-table row: one equipment.
/// </summary>
public class XmlItemArm
{
    /// <summary>
    /// Get&lt;XmlItemArm&gt;(5) looks up the raw id attribute text "5", not this parsed int.
    /// </summary>
    public int id;
    public string name;
    public string info;
    public int quality;
    public string head_icon;
    public int decompose_able;
    /// <summary>
    /// Like the other forge_ fields, this stays null when the row has no attribute of that exact
    /// name.
    /// </summary>
    public string forge_atk_limit;
    public string forge_atklast_limit;
    public string forge_deflast_limit;
    public string forge_hp_limit;
    public string forge_magic_defend_limit;
    public string forge_physical_defend_limit;
}
