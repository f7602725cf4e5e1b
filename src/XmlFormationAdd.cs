/// <summary>
/// Config-table row: the bonus of a tactics level.
/// </summary>
public class XmlFormationAdd
{
    public string effect_add;
    public string info;
}
