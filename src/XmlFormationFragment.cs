/// <summary>
/// Config-table row: one tactics fragment: the tactics it makes and the experience it gives.
/// </summary>
public class XmlFormationFragment
{
    public int formation_id;
    public int quality;
    public string formation_exp;
}
