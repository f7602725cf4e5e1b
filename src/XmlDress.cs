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
    public int base_physical;
    public int base_strength;
    public int base_magic;
    public int base_attack;
    public int base_physical_defend;
    public int base_hp;
    public int base_magic_defend;
}
