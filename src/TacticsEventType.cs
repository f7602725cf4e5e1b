/// <summary>
/// Event name constants used as keys for TacticsModel observers. The check controller listens for
/// move-to-body plus the compose, active, strengthen and absorb success events; each value is a
/// distinct string, so observers match on exact text.
/// </summary>
public class TacticsEventType
{
    public const string MOVE_TO_BODY = "MoveToBody";
    public const string PUT_ON_STONE = "PutOnStone";
    public const string ADD_ABSORPTION = "AddAbsorption";
    public const string SHOW_IDENTIFY_STONE = "ShowIdentifyStone";
    public const string SHOW_SMELT_STONE = "ShowSmeltStone";
    public const string SHOW_LIST_POPUP = "ShowListPopup";
    public const string CLOSE_POPUP = "ClosePopup";
    public const string DO_INSERT_STONE = "DoInsertStone";
    public const string COMPOSE_SUCCEED = "ComposeSucceed";
    public const string ACTIVE_SUCCEED = "ActiveSucceed";
    public const string STRENGTHEN_SUCCEED = "StrengthenSucceed";
    public const string ABSORB_SUCCEED = "AbsorbSucceed";
    public const string INSERT_SUCCEED = "InsertSucceed";
    public const string IDENTIFY_SUCCEED = "IdentifySucceed";
    public const string SMELT_SUCCEED = "SmeltSucceed";
    public const string SELL_SUCCEED = "SellSucceed";
}
