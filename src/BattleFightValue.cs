using ProtoBuf;

/// <summary>
/// Decoded with protobuf-net; field numbers follow the field names in ordinal order (ImplicitFields).
/// </summary>
[ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
public class BattleFightValue
{
    public ActionResult actionResult;
    public int hellreward;
    public ResourceValue[] luckyinfo;
    public int silver;
    public int win;
}
