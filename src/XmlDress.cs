/// <summary>
/// Config-table row: one dress: looks and base attributes.
/// </summary>
public class XmlDress
{
    public string name;
    public string head_icon;
    public string body_img_change;
    public string body_img_changem;
    public int quality;
    public int qualifications;
    public string base_physical;
    public string base_strength;
    public string base_magic;
    public string base_attack;
    public string base_physical_defend;
    public string base_hp;
    public string base_magic_defend;
}
