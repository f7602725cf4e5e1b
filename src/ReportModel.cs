/// <summary>
/// Replays of single fights kept by the server (dest 9 cmd 33): DoReport asks for the fight stored under
/// a battleKey; the reply goes to "Get_report" for the battle screen that plays it.
/// </summary>
public class ReportModel : Model
{
    private SocketManager mSocketManager;

    public ReportModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(9, 33, new SocketCallback(ReportCallback), true);
    }

    public void DoReport(string battleKey)
    {
        ASObject send = new ASObject();
        send["battleKey"] = battleKey;
        mSocketManager.PushMessage(9, 33, send);
    }

    private void ReportCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            NotifyAnObserver("Get_report", response);
        }
    }
}
