/*
 * Client side of the family dragon boss activity. The constructor registers each socket callback
 * once, public Do methods push requests, and each callback turns its reply into an observer
 * notification named by a string. Several replies chain back into DoGetFamilyBossInfoRequest, so
 * boss info is fetched again after a successful summon, after a fight reply with result 1, and
 * whenever the server pushes command 118. Starting a fight goes through BattleModel's
 * StartDragonBattle instead of a direct send.
 */
using System.Collections.Generic;
using Engine;

public class DragonBossBattleModel : Model
{
    private SocketManager mSocketManager;
    private BattleModel mBattleModel;
    public DragonBossBattleModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mBattleModel = ModelManager.GetModel<BattleModel>();
        // Each group-9 request pushed by a Do method has its reply handled by the callback
        // registered under the same pair. 130/1 and the two Push commands have no matching Do
        // method here.
        mSocketManager.RegisterCallback(9, 39, new SocketCallback(GetFamilyBossInfoCallback), true);
        mSocketManager.RegisterCallback(9, 40, new SocketCallback(CallDragonCallback), true);
        mSocketManager.RegisterCallback(9, 41, new SocketCallback(FamilyInspirProcCallback), true);
        mSocketManager.RegisterCallback(9, 42, new SocketCallback(BeginFamilyDragonFightCallback), true);
        mSocketManager.RegisterCallback(9, 43, new SocketCallback(FamilyDragonDecColdCallback), true);
        mSocketManager.RegisterCallback(9, 44, new SocketCallback(FamilyDragonAutoAttackCallback), true);
        mSocketManager.RegisterCallback(9, 45, new SocketCallback(StopDragonAutoAttackCallback), true);
        mSocketManager.RegisterCallback(9, 46, new SocketCallback(GetDragonTopTenCallback), true);
        mSocketManager.RegisterCallback(130, 1, new SocketCallback(OnGetBossHP), true);
        mSocketManager.RegisterCallback((int)ENetThreadCmdType.Push, 117, new SocketCallback(OnGetBossReward), true);
        mSocketManager.RegisterCallback((int)ENetThreadCmdType.Push, 118, new SocketCallback(OnGetAttackColdTime), true);
    }

    /// <summary>
    /// The raw HP reply is passed straight to observers as "getBossHP".
    /// </summary>
    private void OnGetBossHP(ASObject response, ASObject request)
    {
        NotifyAnObserver("getBossHP", response);
    }

    private void OnGetBossReward(ASObject response, ASObject request)
    {
        BossBattleNormalRewardVO data = ObjectHelper.Get<BossBattleNormalRewardVO>(response);
        NotifyAnObserver("getDragonBossFinish", data);
    }

    /// <summary>
    /// The pushed payload is ignored; the push only triggers a fresh boss-info request.
    /// </summary>
    private void OnGetAttackColdTime(ASObject response, ASObject request)
    {
        DoGetFamilyBossInfoRequest();
    }
    private void GetFamilyBossInfoCallback(ASObject response, ASObject request)
    {
        // On failure observers still get "GetFamilyBossInfoResuleFalse" with null data, so they
        // can react to the missing info.
        if (ActionResult.Check(response["actionResult"], true))
        {
            DragonBossBattleVO vo = ObjectHelper.Get<DragonBossBattleVO>(response["bossInfo"]);
            NotifyAnObserver("GetFamilyBossInfoResule", vo);
        }
        else
        {
            NotifyAnObserver("GetFamilyBossInfoResuleFalse", null);
        }
    }
    public void DoGetFamilyBossInfoRequest()
    {
        mSocketManager.PushMessage(9, 39, null);
    }
    private void CallDragonCallback(ASObject response, ASObject request)
    {
        // Observers are told first, then boss info is requested again so listeners pick up the
        // summoned dragon.
        if (ActionResult.Check(response, true))
        {
            NotifyAnObserver("CallDragonResule", null);
            DoGetFamilyBossInfoRequest();
        }
    }
    public void DoCallDragonRequest(ASObject obj)
    {
        mSocketManager.PushMessage(9, 40, obj);
    }
    private void FamilyInspirProcCallback(ASObject response, ASObject request)
    {
        // The result is parsed before the check because the failure branch needs its status and
        // message.
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(response["actionResult"], false))
        {
            int suc_flag = (int)response["suc_flag"];
            int coldtime = (int)response["coldtime"];
            // Copies coldtime and suc_flag into a new object, so observers receive just these two
            // values.
            ASObject result_obj = new ASObject();
            result_obj["coldtime"] = coldtime;
            result_obj["suc_flag"] = suc_flag;
            NotifyAnObserver("FamilyInspirProcResule", result_obj);
        }
        else
        {
            // A failure message is shown only when status is 0.
            if (result.status == 0)
            { 
                LabelAlert.Show(result.msg);
            }
        }
    }
    public void DoFamilyInspirProcRequest(ASObject obj)
    {
        mSocketManager.PushMessage(9, 41, obj);
    }
    private void BeginFamilyDragonFightCallback(ASObject response, ASObject request)
    {

        // The reply carries a BattleFightValue under "data". An actionResult.result of 1 leads to
        // a boss-info refresh.
        BattleFightValue value = response["data"] as BattleFightValue;
        if (value.actionResult.result == 1)
        {
            DoGetFamilyBossInfoRequest();

        }
    }
    /// <summary>
    /// Both observers are added before StartDragonBattle so neither outcome is missed. Whichever of
    /// OnAttackBoss or OnAttackError fires removes both, so repeated attacks don't pile up
    /// handlers.
    /// </summary>
    public void DoBeginFamilyDragonFightRequest()
    {
        mBattleModel.AddObserver("BattleStart", OnAttackBoss);
        mBattleModel.AddObserver("BattleError", OnAttackError);
        mBattleModel.StartDragonBattle();
    }

    private void OnAttackBoss(object data)
    {
        mBattleModel.RemoveObserver("BattleStart", OnAttackBoss);
        mBattleModel.RemoveObserver("BattleError", OnAttackError);
    }

    private void OnAttackError(object data)
    {
        mBattleModel.RemoveObserver("BattleStart", OnAttackBoss);
        mBattleModel.RemoveObserver("BattleError", OnAttackError);
    }

    private void FamilyDragonDecColdCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, true))
        {
            NotifyAnObserver("FamilyDragonDecColdResule", null);
        }
    }

    public void DoFamilyDragonDecColdRequest()
    {
        mSocketManager.PushMessage(9, 43,null);
    }

    private void FamilyDragonAutoAttackCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, true))
        {
            NotifyAnObserver("FamilyDragonAutoAttackResult", null);
        }
    }

    public void DoFamilyDragonAutoAttackRequest()
    {
        mSocketManager.PushMessage(9, 44, null);
    }

    private void StopDragonAutoAttackCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, true))
        {
            NotifyAnObserver("StopDragonAutoAttackResult", null);
        }
    }

    public void DoStopDragonAutoAttackRequest()
    {
        mSocketManager.PushMessage(9, 45, null);
    }

    private void GetDragonTopTenCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            List<BossBattleTopListVO> vo = ObjectHelper.Get<List<BossBattleTopListVO>>(response["listvo"]);
            // Ranks follow the server's list order: index 0 becomes rank 1, so a list of ten gets
            // ranks 1 to 10.
            for (int i = 0; i < vo.Count; i++)
            {
                vo[i].rank = i+1;
            }
            NotifyAnObserver("GetDragonTopTenResule", vo);
        }
    }

    public void DoGetDragonTopTenRequest()
    {
        mSocketManager.PushMessage(9, 46, null);
    }
}
