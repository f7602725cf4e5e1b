/// <summary>
/// Replays of single fights kept by the server (dest 9 cmd 33): DoReport asks for the fight stored under
/// a battleKey; the reply's fight (a protobuf BattleFightValue) opens the battle screen over the current one.
/// </summary>
public class ReportModel : Model
{
    private SocketManager mSocketManager;

    public ReportModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterProtocol(9, 33, typeof(BattleFightValue));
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
        BattleFightValue fight = (BattleFightValue)response["data"];
        if (ActionResult.Check(fight.actionResult, true))
        {
            ModuleManager.Show("Battle", fight, false);
        }
    }
}
