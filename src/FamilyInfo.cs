/// <summary>
/// The guild's own data in the player's guild data (Unnamed_MyFamilyData.familyInfo).
/// </summary>
public class Unnamed_FamilyInfo
{
    public int allscore;
}
