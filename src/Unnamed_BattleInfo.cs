/// <summary>
/// The battle of one team-battle channel (BattleTeamChannelValue.battleInfo): both armies and the
/// course of the fight.
/// </summary>
public class Unnamed_BattleInfo
{
    public BattleCardValue[] akArmy;
    public BattleCardValue[] dfArmy;
    public BattleCourseValue[] result;
}
