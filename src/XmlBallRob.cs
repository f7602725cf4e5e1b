/// <summary>
/// Config-table row: one row of the dragon-ball grab table.
/// </summary>
public class XmlBallRob
{
    public string building_change;
}
