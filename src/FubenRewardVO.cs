/// <summary>
/// One dungeon reward line: its id, bid and amount num.
/// </summary>
public class FubenRewardVO
{
    public int bid;
    public int id;
    public int num;
}
