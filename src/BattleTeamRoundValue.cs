using ProtoBuf;

/// <summary>
/// Decoded with protobuf-net; field numbers follow the field names in ordinal order (ImplicitFields).
/// </summary>
[ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
public class BattleTeamRoundValue
{
    public string battleKey;
    public BattleTeamUserValue[] userinfo;
    public int winSide;
}
