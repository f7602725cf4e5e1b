/// <summary>
/// The attributes an equipment adds (EquipValue.property_add).
/// </summary>
public class PropertyAdd
{
    public int attack_add;
    public int attack_area;
    public int def_reduce;
    public int hp_area;
    public int mag_def;
    public int phy_def;
}
