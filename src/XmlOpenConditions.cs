/// <summary>
/// Config-table row: what opens a module (keyed by module name).
/// </summary>
public class XmlOpenConditions
{
    public int open_point;
    public string point_out;
}
