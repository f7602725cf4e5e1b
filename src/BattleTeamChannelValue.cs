using ProtoBuf;

/// <summary>
/// Decoded with protobuf-net; field numbers follow the field names in ordinal order (ImplicitFields).
/// </summary>
[ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
public class BattleTeamChannelValue
{
    public BattleInfo battleInfo;
}
