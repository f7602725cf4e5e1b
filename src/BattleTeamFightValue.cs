using ProtoBuf;

/// <summary>
/// Decoded with protobuf-net; field numbers follow the field names in ordinal order (ImplicitFields).
/// </summary>
[ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
public class BattleTeamFightValue
{
    public ActionResult actionResult;
    public ResourceValue[] rewardinfo;
    public TeamInfo teamInfo;
    public int win;
}
