/// <summary>
/// What a dungeon mop-up yields at one difficulty: experience, silver, soul and an item list.
/// </summary>
public class FubenMopUpRewardData
{
    public int difficulty;
    public int expNum;
    public ListCollection itemList;
    public int silverNum;
    public int soulNum;
}
