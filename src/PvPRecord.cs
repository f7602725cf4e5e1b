/// <summary>
/// One side of the explore PvP summary (ExplorePvPValue.win / lost): times and the rewards won or lost.
/// </summary>
public class PvPRecord
{
    public int proc;
    public ResourceValue[] reward;
}
