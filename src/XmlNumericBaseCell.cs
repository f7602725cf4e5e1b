/// <summary>
/// Config-table row: one attribute kind and its display names.
/// </summary>
public class XmlNumericBaseCell
{
    public int id;
    public int num_type;
    public string display;
    public string display_st;
}
