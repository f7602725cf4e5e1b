using ProtoBuf;

/// <summary>
/// Decoded with protobuf-net; field numbers follow the field names in ordinal order (ImplicitFields).
/// </summary>
[ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
public class BattleCourseValue
{
    public BattleActionValue[] be_killer_update;
    public BattleActionValue[] killer_update;
}
