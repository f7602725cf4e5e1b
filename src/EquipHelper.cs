using System.Text;

/// <summary>
/// Texts of equipment for the lists.
/// </summary>
public static class EquipHelper
{
    /// <summary>
    /// The costume's attributes that are not 0, "name+value" joined by spaces, e.g. "攻击+120 生命+800";
    /// empty when the costume has no XmlDress row.
    /// </summary>
    public static string GetDressAttributeString(EquipDressValue dress)
    {
        XmlDress xmlDress = XmlModel.Get<XmlDress>(dress.item_id);
        StringBuilder text = new StringBuilder();
        if (xmlDress != null)
        {
            Append(text, "体力", xmlDress.base_physical);
            Append(text, "力量", xmlDress.base_strength);
            Append(text, "法力", xmlDress.base_magic);
            Append(text, "攻击", xmlDress.base_attack);
            Append(text, "物防", xmlDress.base_physical_defend);
            Append(text, "生命", xmlDress.base_hp);
            Append(text, "法防", xmlDress.base_magic_defend);
        }
        return text.ToString();
    }

    private static void Append(StringBuilder text, string name, int value)
    {
        if (value == 0)
        {
            return;
        }
        if (text.Length > 0)
        {
            text.Append(' ');
        }
        text.Append(name).Append('+').Append(value);
    }
}
