using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Fights: StartBattle sends the fight request of the value's kind with the value's fields as its
/// keys; the reply notifies "BattleFinish" with the BattleResult (as an int), or "BattleError" when
/// the server refuses the fight. Each kind of fight is one (dest, cmd) in mCommands.
/// The boss fights (world boss 17/4, diaoda 18/4, guild dragon 9/42, its reply a protobuf
/// BattleFightValue) notify "BattleStart" when the server takes the attack, else "BattleError".
/// StartReportBattle asks ReportModel for the fight kept under a battle key.
/// </summary>
public class BattleModel : Model
{
    private SocketManager mSocketManager;
    private Dictionary<System.Type, int[]> mCommands = new Dictionary<System.Type, int[]>();

    public BattleModel()
    {
        mSocketManager = SocketManager.GetInstance();
        AddBattle(typeof(BattleArenaValue), 14, 6);
        mSocketManager.RegisterCallback(17, 4, BossBattleCallback, true);
        mSocketManager.RegisterCallback(18, 4, BossBattleCallback, true);
        mSocketManager.RegisterProtocol(9, 42, typeof(BattleFightValue));
        mSocketManager.RegisterCallback(9, 42, BossBattleCallback, true);
    }

    private void AddBattle(System.Type valueType, int dest, int cmd)
    {
        mCommands[valueType] = new int[] { dest, cmd };
        mSocketManager.RegisterCallback(dest, cmd, BattleCallback, true);
    }

    public void StartBattle(object value)
    {
        int[] command = mCommands[value.GetType()];
        ASObject request = new ASObject();
        foreach (FieldInfo field in value.GetType().GetFields())
        {
            request[field.Name] = field.GetValue(value);
        }
        mSocketManager.PushMessage(command[0], command[1], request);
    }

    public void StartBossBattle()
    {
        mSocketManager.PushMessage(17, 4, null);
    }

    public void StartDiaodaBattle()
    {
        mSocketManager.PushMessage(18, 4, null);
    }

    public void StartDragonBattle()
    {
        mSocketManager.PushMessage(9, 42, null);
    }

    public void StartReportBattle(string battleKey)
    {
        ModelManager.GetModel<ReportModel>().DoReport(battleKey);
    }

    /// <summary>
    /// The dragon's reply is a BattleFightValue under "data"; the others carry their actionResult.
    /// </summary>
    private void BossBattleCallback(ASObject response, ASObject request)
    {
        object result = response.ContainsKey("data") ? ((BattleFightValue)response["data"]).actionResult : response["actionResult"];
        NotifyAnObserver(ActionResult.Check(result, true) ? "BattleStart" : "BattleError", null);
    }

    /// <summary>
    /// The reply's win is 1 for a victory.
    /// </summary>
    private void BattleCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            BattleResult result = (int)response["win"] == 1 ? BattleResult.Victory : BattleResult.Defeat;
            NotifyAnObserver("BattleFinish", (int)result);
        }
        else
        {
            NotifyAnObserver("BattleError", null);
        }
    }
}
