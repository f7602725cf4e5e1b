using ProtoBuf;

/// <summary>
/// Decoded with protobuf-net; field numbers follow the field names in ordinal order (ImplicitFields).
/// </summary>
[ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
public class BattleActionValue
{
    public int currentHp;
    public int hero_id;
    public string isDie;
    public int killNum;
    public string userid;
}
