using System.Collections.Generic;

/// <summary>
/// The player's guild data (ArmyGroupModel.MyFamilyData): the guild, the player's contribution (pcon),
/// the worship flag (temple 1 once worshipped today) and the guild-dungeon progress.
/// </summary>
public class MyFamilyData
{
    public FamilyInfo familyInfo;
    public int pcon;
    public int temple;
    public List<FamilyTeachInfoValue> teachInfo;
}
