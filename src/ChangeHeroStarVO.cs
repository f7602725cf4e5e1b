/// <summary>
/// Star data: starId, hasNum and starGetRewardStateAndId, all plain ints.
/// </summary>
public class ChangeHeroStarVO
{
    public int hasNum;
    public int starGetRewardStateAndId;
    public int starId;
}
