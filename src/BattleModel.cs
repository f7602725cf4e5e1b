using System.Collections.Generic;
using System.Reflection;
using Engine;

/// <summary>
/// Fights: StartBattle sends the fight request of the value's kind with the value's fields as its
/// keys; the reply notifies "BattleFinish" with the BattleResult (as an int), or "BattleError" when
/// the server refuses the fight. Each kind of fight is one (dest, cmd) in mCommands.
/// The boss fights (world boss 17/4, diaoda 18/4, guild dragon 9/42, its reply a protobuf
/// BattleFightValue) notify "BattleStart" when the server takes the attack, else "BattleError".
/// StartReportBattle asks ReportModel for the fight kept under a battle key. The hell battle's fight
/// (StartHellBattle) notifies "BattleStart" or "BattleError" too; HellBattleModel takes its result
/// from the same reply. Result holds the last fight's outcome, IsBattle is true while a fight waits
/// for its reply.
/// </summary>
public class BattleModel : Model
{
    public BattleResult Result;
    public bool IsBattle;

    private SocketManager mSocketManager;
    private Dictionary<System.Type, int[]> mCommands = new Dictionary<System.Type, int[]>();

    public BattleModel()
    {
        mSocketManager = SocketManager.GetInstance();
        AddBattle(typeof(BattleArenaValue), 14, 6);
        // The dungeon fights follow DungeonModel's challenges (4,7), (4,8) and (4,12). The normal
        // dungeon's reply comes as protobuf (DungeonModel reads its luckyinfo on (4,2) too).
        mCommands[typeof(BattleDungeonValue)] = new int[] { 4, 2 };
        mSocketManager.RegisterProtocol(4, 2, typeof(BattleFightValue));
        mSocketManager.RegisterCallback(4, 2, FightCallback, true);
        AddBattle(typeof(BattleEliteValue), 4, 5);
        AddBattle(typeof(BattleActivityDungeonValue), 4, 13);
        AddBattle(typeof(BattleTowerValue), NetThreadCmdType.Tower, NetTowerModuleCmd.Challenge);
        mSocketManager.RegisterProtocol(33, 6, typeof(BattleFightValue));
        mSocketManager.RegisterCallback(33, 6, HellBattleCallback, true);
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

    /// <summary>
    /// Only the plain fields are sent: a lineup (heroes) is the challenge reply's own, not a key of
    /// the fight.
    /// </summary>
    public void StartBattle(object value)
    {
        int[] command = mCommands[value.GetType()];
        ASObject request = new ASObject();
        foreach (FieldInfo field in value.GetType().GetFields())
        {
            if (field.FieldType.IsPrimitive || field.FieldType == typeof(string))
            {
                request[field.Name] = field.GetValue(value);
            }
        }
        IsBattle = true;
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
    /// The hell battle's fight at difficulty npcGroupId (the entry's type_level).
    /// </summary>
    public void StartHellBattle(int npcGroupId)
    {
        ASObject request = new ASObject();
        request["type_level"] = npcGroupId;
        IsBattle = true;
        mSocketManager.PushMessage(33, 6, request);
    }

    /// <summary>
    /// The reply's win is 1 for a victory.
    /// </summary>
    private void BattleCallback(ASObject response, ASObject request)
    {
        IsBattle = false;
        if (ActionResult.Check(response["actionResult"], true))
        {
            Result = (int)response["win"] == 1 ? BattleResult.Victory : BattleResult.Defeat;
            NotifyAnObserver("BattleFinish", (int)Result);
        }
        else
        {
            NotifyAnObserver("BattleError", null);
        }
    }

    /// <summary>
    /// A protobuf reply: the BattleFightValue under "data".
    /// </summary>
    private void FightCallback(ASObject response, ASObject request)
    {
        if (EndFight(response) != null)
        {
            NotifyAnObserver("BattleFinish", (int)Result);
        }
    }

    private void HellBattleCallback(ASObject response, ASObject request)
    {
        BattleFightValue fight = EndFight(response);
        if (fight != null)
        {
            NotifyAnObserver("BattleStart", fight);
        }
    }

    /// <summary>
    /// A protobuf fight reply: sets Result and returns the fight, or notifies "BattleError" and returns null.
    /// </summary>
    private BattleFightValue EndFight(ASObject response)
    {
        IsBattle = false;
        BattleFightValue fight = (BattleFightValue)response["data"];
        if (!ActionResult.Check(fight.actionResult, true))
        {
            NotifyAnObserver("BattleError", null);
            return null;
        }
        Result = fight.win == 1 ? BattleResult.Victory : BattleResult.Defeat;
        return fight;
    }
}
