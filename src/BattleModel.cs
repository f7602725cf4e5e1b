using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Fights: StartBattle sends the fight request of the value's kind with the value's fields as its
/// keys; the reply notifies "BattleFinish" with the BattleResult (as an int), or "BattleError" when
/// the server refuses the fight. Each kind of fight is one (dest, cmd) in mCommands.
/// </summary>
public class BattleModel : Model
{
    private SocketManager mSocketManager;
    private Dictionary<System.Type, int[]> mCommands = new Dictionary<System.Type, int[]>();

    public BattleModel()
    {
        mSocketManager = SocketManager.GetInstance();
        AddBattle(typeof(BattleArenaValue), 14, 6);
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
