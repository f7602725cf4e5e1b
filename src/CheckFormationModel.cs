/// <summary>
/// Another player's formation, on command group 52: 1 look up a player's lineup by userid. The reply
/// (nickname, level, hero: the hero ids, comma separated) goes to "Check_formation_succ".
/// </summary>
public class CheckFormationModel : Model
{
    public const string CHECK_FORMATION_SUCC = "Check_formation_succ";

    private SocketManager mSocketManager;

    public CheckFormationModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(52, 1, CheckFormationCallback, true);
    }

    public void DoCheckFormation(int userId)
    {
        ASObject request = new ASObject();
        request["userid"] = userId;
        mSocketManager.PushMessage(52, 1, request);
    }

    private void CheckFormationCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            NotifyAnObserver(CHECK_FORMATION_SUCC, response);
        }
    }
}
