using ProtoBuf;

/// <summary>
/// The teams of a team battle (BattleTeamFightValue.teamInfo): both sides' players, the three channels
/// and the rounds.
/// </summary>
[ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
public class TeamInfo
{
    public BattleTeamUserValue[] akinfo;
    public BattleTeamUserValue[] dfinfo;
    public BattleTeamChannelValue[] channelOne;
    public BattleTeamChannelValue[] channelTwo;
    public BattleTeamChannelValue[] channelThree;
    public BattleTeamRoundValue[] battleRoundInfo;
}
