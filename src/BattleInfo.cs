using ProtoBuf;

/// <summary>
/// The battle of one team-battle channel (BattleTeamChannelValue.battleInfo): both armies and the
/// course of the fight.
/// </summary>
[ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
public class BattleInfo
{
    public BattleCardValue[] akArmy;
    public BattleCardValue[] dfArmy;
    public BattleCourseValue[] result;
}
