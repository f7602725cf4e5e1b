/*
 * Client-side model for the run feature. It registers handlers for nine commands of socket module
 * 33, offers Do...Request methods that push those commands, and republishes decoded replies to
 * observers under string keys. It tracks the current floor in mFloor: this is zeroed on a reset or
 * a new run and advanced on a won battle. It also keeps the last battle's silver and the HellId
 * chosen by the panel. The reset, purchase and battle handlers each end with
 * DoGetHellBattleRequest, so observers receive refreshed run state afterwards.
 */
using System.Collections.Generic;

public class HellBattleModel : Model
{
    
    #region main

    private SocketManager mSocketManager;

    private BattleModel mBattleModel;

    public HellBattleModel()
    {
        mBattleModel = ModelManager.GetModel<BattleModel>();

        mSocketManager = SocketManager.GetInstance();

        mSocketManager.RegisterCallback(33, 1, OnGetHellBattle, true);

        mSocketManager.RegisterCallback(33, 2, OnGetHellOrder, true);

        mSocketManager.RegisterCallback(33, 3, OnResetHellStatus, true);

        mSocketManager.RegisterCallback(33, 4, OnInitBreakHell, true);

        mSocketManager.RegisterCallback(33, 5, OnChooseYesterdayAtt, true);

        mSocketManager.RegisterCallback(33, 6, OnStartBreakHell, true);

        mSocketManager.RegisterCallback(33, 7, OnAddCurAtt, true);

        mSocketManager.RegisterCallback(33, 8, OnPreBuyHell, true);

        mSocketManager.RegisterCallback(33, 9, OnBuyHellReset, true);

        // The floor starts at 0. It is then kept in step by the reset, init, battle and status
        // handlers.
        mFloor = 0;
    }
    
    private void OnPreBuyHell(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (ActionResult.Check(result, true))
        {
            HellBattleBuyVO vo = ObjectHelper.Get<HellBattleBuyVO>(response);

            NotifyAnObserver("PreBuyHellResult", vo);
        }
    }

    public void DoPreBuyHellRequest()
    {
        mSocketManager.PushMessage(33, 8, null);
    }

    private void OnBuyHellReset(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);

        if (ActionResult.Check(result, true))
        {
            DoGetHellBattleRequest();
        }
    }

    public void DoBuyHellResetRequest()
    {
        mSocketManager.PushMessage(33, 9, null);
    }
    
    private void OnGetHellBattle(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (ActionResult.Check(result, true))
        {
            HellBattleVO vo = ObjectHelper.Get<HellBattleVO>(response);

            // This check uses mFloor from before the reply is applied. If that floor has passed
            // the table's row count and is_break is nonzero, the handler requests a reset instead
            // of publishing. For example, with 30 rows and mFloor at 30, 31 > 30 triggers the
            // reset. The reset reply then refetches the state.
            if (mFloor + 1 > XmlModel.GetAll<XmlHellArmy>().Count && vo.is_break != 0)
            {
                DoResetHellStatusRequest();

                return;
            }
            
            mFloor = vo.floor;

            // ext_icon[15] is set to 1 when reset_num is positive and to 0 otherwise.
            if (vo.reset_num > 0)
            {
                GlobalModel.GetUser().ext_icon[15] = 1;
            }
            else
            {
                GlobalModel.GetUser().ext_icon[15] = 0;
            }

            NotifyAnObserver("GetHellBattleResult",vo);
        } 
    }    

    public void DoGetHellBattleRequest()
    {
        mSocketManager.PushMessage(33, 1, null);
    }

    private void OnGetHellOrder(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (ActionResult.Check(result, true))
        {
            NotifyAnObserver("GetHellOrderResult", response);
        }
    }

    public void DoGetHellOrderRequest()
    {
        mSocketManager.PushMessage(33, 2, null);
    }

    private void OnResetHellStatus(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (ActionResult.Check(result, true))
        {
            mFloor = 0;

            // The reward popup appears only when the list is non-empty. The status is refetched
            // either way.
            List<ResourceValue> lst = ObjectHelper.Get<List<ResourceValue>>(response["reward"]);

            if (lst.Count > 0)
            {
                HellBattleRewardPopup.Show(lst,null,"本次闯关总结");
            }
            DoGetHellBattleRequest();
        }
    }

    public void DoResetHellStatusRequest()
    {
        mSocketManager.PushMessage(33, 3, null);
    }

    private void OnInitBreakHell(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        // This is the only handler that passes false to ActionResult.Check and also publishes a
        // failure key. Observers therefore hear about a failed start as well as a successful one.
        if (ActionResult.Check(result, false))
        {
            HellBattleVO vo = ObjectHelper.Get<HellBattleVO>(response);

            mFloor = 0;

            NotifyAnObserver("InitBreakHellResult", vo);
        }
        else
        {
            NotifyAnObserver("InitBreakHellFalseResult",null);
        }
    }

    public void DoInitBreakHellRequest()
    {
        mSocketManager.PushMessage(33, 4, null);
    }

    private void OnChooseYesterdayAtt(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (ActionResult.Check(result, true))
        {
            HellBattleVO vo = ObjectHelper.Get<HellBattleVO>(response);

            NotifyAnObserver("GoToPlay", vo);
        }
    }

    public void DoChooseYesterdayAttRequest(ASObject obj)
    {
        mSocketManager.PushMessage(33, 5, obj);
    }

    private void OnStartBreakHell(ASObject response, ASObject request)
    {
        // The battle reply arrives as a BattleFightValue under "data" rather than through
        // ObjectHelper. A result of 1 counts as success. The reward is published before the floor
        // is advanced on a win and before the status is refetched.
        BattleFightValue vo = response["data"] as BattleFightValue;

        if (vo.actionResult.result == 1)
        {
            mSilver = vo.silver;

            NotifyAnObserver("StartBreakHellResult",vo.hellreward);

            if (vo.win == 1)
            {
                mFloor++;
            }

            DoGetHellBattleRequest();
        }
    }

    /// <summary>
    /// No socket message is pushed here. The model subscribes to BattleModel's start and error
    /// events and asks BattleModel to start, using type_level as the NPC group id. Whichever event
    /// arrives first removes both subscriptions.
    /// </summary>
    public void DoStartBreakHellRequest(ASObject obj)
    {
        mBattleModel.AddObserver("BattleStart", OnAttackBoss);

        mBattleModel.AddObserver("BattleError", OnAttackError);

        int npcGroupId = (int)obj["type_level"];

        mBattleModel.StartHellBattle(npcGroupId);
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

    private void OnAddCurAtt(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (ActionResult.Check(result, true))
        {
            HellBattleVO vo = ObjectHelper.Get<HellBattleVO>(response);

            NotifyAnObserver("GoToPlay", vo);
        }
    }

    public void DoAddCurAttRequest(ASObject obj)
    {
        mSocketManager.PushMessage(33, 7, obj);
    }

    #endregion

    #region Property
    
    /// <summary>
    /// The panel sets this when a difficulty is chosen; nothing in this class reads it.
    /// </summary>
    private int mHellId;

    public int HellId
    {
        get { return mHellId; }
        set { mHellId = value; }
    }

    private int mSilver;

    public int Silver
    {
        get { return mSilver; }
        set { mSilver = value; }
    }

    private int mFloor;

    #endregion
}
