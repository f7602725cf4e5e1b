/// <summary>
/// One genuine (元神) the player owns, as the enter reply's playerVO sends it: hpos the hero slot it
/// is set in (0 when none).
/// </summary>
public class GenuineValue
{
    public int hpos;
}
