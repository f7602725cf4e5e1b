using ProtoBuf;

/// <summary>
/// Decoded with protobuf-net; field numbers follow the field names in ordinal order (ImplicitFields).
/// </summary>
[ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
public class BattleCardValue
{
    public int hero_id;
    public int hp;
    public string userid;
}
