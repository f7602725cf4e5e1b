/// <summary>
/// One tactics (formation) the player owns: tid its own id, fid its XmlFormation row, is_on 1 while
/// active, combine 1 once composed.
/// </summary>
public class TacticsValue
{
    public int tid;
    public int fid;
    public int level;
    public int exp;
    public int is_on;
    public int combine;
}
