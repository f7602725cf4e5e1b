/// <summary>
/// The guild's own data in the player's guild data (MyFamilyData.familyInfo).
/// </summary>
public class FamilyInfo
{
    public int allscore;
}
