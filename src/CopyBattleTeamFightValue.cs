/// <summary>
/// Like BattleTeamRoundValue plus an index, but a plain class, not a protobuf contract.
/// </summary>
public class CopyBattleTeamFightValue
{
    public string battleKey;
    public int index;
    public BattleTeamUserValue[] userinfo;
    public int winSide;
}
