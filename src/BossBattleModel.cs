/*
 * Handles the boss battle socket traffic for two parallel modes, one registered under 17 and one
 * under 18, plus a set of pushes. Both modes share the same reply handlers. The public
 * Do...Request methods only send messages. The handlers check each reply's action result, reshape
 * the data and raise fixed observer events. An attack starts in BattleModel: this model subscribes
 * once to BattleStart, then refetches battle info with battleFlag set, so that reply is raised as
 * attackBoss rather than getBossBattleResult.
 */
using System.Collections.Generic;
using com.game.module.battle;
using com.game.data;
using com.game;
using Engine;

public class BossBattleModel : Model
{
	SocketManager mSocketManager;
	/// <summary>
	/// Both modes share this flag. At 0 the next battle-info reply raises getBossBattleResult; at 1
	/// it raises attackBoss once and the flag drops back to 0.
	/// </summary>
	int battleFlag;
	BattleModel mBattleModel;
	
	public BossBattleModel() : base()
	{
		mSocketManager = SocketManager.GetInstance();
		mBattleModel = ModelManager.GetModel<BattleModel>();
		//boss
		mSocketManager.RegisterCallback(17, 1, OnGetBossBattle);
		mSocketManager.RegisterCallback(17, 2, OnInspirProc);
		mSocketManager.RegisterCallback(17, 3, OnDecInspireCold);
		mSocketManager.RegisterCallback(17, 5, OnDecCold);
		mSocketManager.RegisterCallback(17, 6, OnAutoAttack);
		mSocketManager.RegisterCallback(17, 7, OnStopAutoAttack);
		mSocketManager.RegisterCallback(17, 8, OnGetTopTen);
		mSocketManager.RegisterCallback(130, 2, OnGetBossHP);
		mSocketManager.RegisterCallback((int)ENetThreadCmdType.Push, 105, OnGetBossReward);
		mSocketManager.RegisterCallback((int)ENetThreadCmdType.Push, 106, OnGetAttackColdTime);

		//diaoda
		mSocketManager.RegisterCallback(18, 1, OnGetBossBattle);
		// The 18 group reuses the 17 handlers, so replies from either mode raise the same observer
		// events. Only wish handling and the pushes below have their own handlers.
		mSocketManager.RegisterCallback(18, 2, OnInspirProc);
		mSocketManager.RegisterCallback(18, 3, OnDecInspireCold);
		mSocketManager.RegisterCallback(18, 5, OnDecCold);
		mSocketManager.RegisterCallback(18, 6, OnAutoAttack);
		mSocketManager.RegisterCallback(18, 7, OnStopAutoAttack);
		mSocketManager.RegisterCallback(18, 8, OnGetTopTen);
		mSocketManager.RegisterCallback(18, 9, OnWishProc);
		mSocketManager.RegisterCallback((int)ENetThreadCmdType.Push, 107, OnGetDiaodaHP);
		mSocketManager.RegisterCallback((int)ENetThreadCmdType.Push, 108, OnGetDiaodaBossReward);
		mSocketManager.RegisterCallback((int)ENetThreadCmdType.Push, 109, OnGetDiaodaAttackColdTime);
	}

	void OnGetBossBattle(ASObject response, ASObject request)
	{
		if(ActionResult.Check( response["actionResult"],true))
		{
			BossBattleVO info = ObjectHelper.Get<BossBattleVO>(response["bossInfo"]);
			
			
			// A plain fetch leaves the flag at 0. It is 1 only when a started attack or a
			// cold-time push caused this fetch.
			if(battleFlag == 0)
			{
				NotifyAnObserver("getBossBattleResult",info);
			}
			else
			{
				NotifyAnObserver("attackBoss",info);
				battleFlag = 0;
			}
		}
	}
		
	public void DoGetBossBattleRequest()
	{
		mSocketManager.PushMessage(17, 1, null);
	}

	public void DoGetDiaodaRequest()
	{
		mSocketManager.PushMessage(18, 1, null);
	}
	
	void OnInspirProc ( ASObject response, ASObject request )
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		// On success, a suc_flag of 1 shows the success alert and any other value the miss alert.
		// Observers then get a new object holding only suc_flag and coldtime. A failed check shows
		// the server message only when status is 0.
		if(ActionResult.Check(response["actionResult"],false))
		{
			int suc_flag = (int)response["suc_flag"];
			if(suc_flag == 1)
			{
				LabelAlert.Show("主人好棒，鼓舞成功，伤害提升5%", null);
			}
			else
			{
				LabelAlert.Show("主人不给力啊，鼓舞未起效果", null);
			}
			int coldtime = (int)response["coldtime"];
			ASObject data = new ASObject();
			data["suc_flag"] = suc_flag;
			data["coldtime"] = coldtime;
			NotifyAnObserver("inspirProcResult",data);
		}
		else if(result.status == 0)
		{
			LabelAlert.Show(result.msg, null);
		}
	}
	
	public void DoInspirProcRequest(ASObject obj)
	{
		mSocketManager.PushMessage(17, 2, obj);
	}

	public void DoDiaodaInspirProcRequest(ASObject obj)
	{
		mSocketManager.PushMessage(18, 2, obj);
	}
	
	void OnDecInspireCold(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response["actionResult"],true))
		{

		}
	}
	
	public void DoInspirProcColdRequest()
	{
		mSocketManager.PushMessage(17, 3, null);
	}

	public void DoDiaodaInspirProcColdRequest()
	{
		mSocketManager.PushMessage(18, 3, null);
	}

	private void OnAttackBoss(object data)
	{ 
		// The subscription is one-shot: both observers added by DoAttackBossRequest are removed
		// before the refetch, so a later battle start does not fetch again.
		mBattleModel.RemoveObserver("BattleStart", OnAttackBoss);
		mBattleModel.RemoveObserver("BattleError", OnAttackError);
		battleFlag = 1;
		DoGetBossBattleRequest();
	}

	private void OnDiaodaAttackBoss(object data)
	{
		mBattleModel.RemoveObserver("BattleStart", OnDiaodaAttackBoss);
		mBattleModel.RemoveObserver("BattleError", OnAttackError);
		battleFlag = 1;
		DoGetDiaodaRequest();
	}

    private void OnAttackError(object data)
    {
        // Both attack paths share this handler, so it removes whichever BattleStart handler was
        // added with it.
        mBattleModel.RemoveObserver("BattleStart", OnAttackBoss);
		mBattleModel.RemoveObserver("BattleStart", OnDiaodaAttackBoss);
        mBattleModel.RemoveObserver("BattleError", OnAttackError);
    }

	public void DoAttackBossRequest()
	{
		// Observers are added before the battle starts, so a notification raised during
		// StartBossBattle is still caught.
		mBattleModel.AddObserver("BattleStart", OnAttackBoss);
		mBattleModel.AddObserver("BattleError", OnAttackError);
		mBattleModel.StartBossBattle();
	}	

	public void DoDiaodaAttackBossRequest()
	{
		mBattleModel.AddObserver("BattleStart", OnDiaodaAttackBoss);
		mBattleModel.AddObserver("BattleError", OnAttackError);
		mBattleModel.StartDiaodaBattle();
	}	
	
	void OnDecCold(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response, true))
		{
			NotifyAnObserver("decColdResult", null);
		}
	}
	
	public void DoDecColdRequest()
	{
		mSocketManager.PushMessage(17, 5, null);
	}

	public void DoDiaodaDecColdRequest()
	{
		mSocketManager.PushMessage(18, 5, null);
	}
	
	void OnAutoAttack(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response, true))
		{
			NotifyAnObserver( "autoAttackResult", null );
		}
	}
	
	public void DoAutoAttackRequest()
	{
		mSocketManager.PushMessage(17, 6, null);
	}

	public void DoDiaodaAutoAttackRequest()
	{
		mSocketManager.PushMessage(18, 6, null);
	}
	
	void OnStopAutoAttack(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response,true))
		{
			NotifyAnObserver("stopAutoAttackResult", null);
		}
	}
	
	public void DoStopAutoAttackRequest()
	{
		mSocketManager.PushMessage(17, 7, null);
	}

	public void DoDiaodaStopAutoAttackRequest()
	{
		mSocketManager.PushMessage(18, 7, null);
	}

	
	void OnGetTopTen(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response["actionResult"], true))
		{ 
			List<BossBattleTopListVO> info = ObjectHelper.Get<List<BossBattleTopListVO>>(response["listvo"]);

			// Rank comes only from list order: index 0 becomes rank 1 and index 9 becomes rank 10.
			for(int i = 0; i < info.Count; i ++)
			{
				info[i].rank = i + 1;
			}

			NotifyAnObserver("getTopTenResult", info);
		}
	}
	
	public void DoGetTopTenRequest()
	{
		mSocketManager.PushMessage(17, 8, null);
	}

	public void DoDiaodaGetTopTenRequest()
	{
		mSocketManager.PushMessage(18, 8, null);
	}

	void OnGetBossHP( ASObject response,  ASObject request)
	{
		// The whole response is forwarded here, while the 18-mode HP handler forwards only the
		// integer hp.
		NotifyAnObserver("getBossHP", response);
	}

	void OnGetDiaodaHP(ASObject response,  ASObject request)
	{
		int hp = (int)response["hp"];
		NotifyAnObserver("getDiaodaHP", hp);
	}

	void OnGetBossReward( ASObject response,  ASObject request)
	{
		BossBattleNormalRewardVO bossReward = new BossBattleNormalRewardVO();
		// Type 0 marks this mode's reward. The 18-mode version uses 1, carries wish_proc and has
		// no reward list.
		bossReward.type = 0;
		bossReward.kill_name = (string)response["kill_name"]; 
		bossReward.hurt_hp = (int)response["hurt_hp"];
		bossReward.order_num = (int)response["order_num"];
		bossReward.reward  = ObjectHelper.Get<List<ResourceValue>>( response["reward"]);
		NotifyAnObserver("getBossReward", bossReward);
	}

	void OnGetDiaodaBossReward(ASObject response, ASObject request)
	{
		BossBattleNormalRewardVO bossReward = new BossBattleNormalRewardVO();
		bossReward.type = 1;
		bossReward.kill_name = (string)response["kill_name"]; 
		bossReward.hurt_hp = (int)response["hurt_hp"];
		bossReward.order_num = (int)response["order_num"];
		bossReward.wish_proc = (int)response["wish_proc"];
		NotifyAnObserver("getDiaodaBossReward", bossReward);
	}

	void OnGetAttackColdTime(ASObject response, ASObject request)
	{
		// A cold-time push is answered with a flagged refetch, so observers get attackBoss with
		// fresh data.
		battleFlag = 1;
		DoGetBossBattleRequest();
	}

	void OnGetDiaodaAttackColdTime(ASObject response, ASObject request)
	{
		battleFlag = 1;
		DoGetDiaodaRequest();
	}

	void OnWishProc(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response["actionResult"], true))
		{ 
			List<ResourceValue> rewardvo = ObjectHelper.Get<List<ResourceValue>>(response["rewardvo"]);
			
			// Only the first entry decides the display. Silver or gold shows a text alert with its
			// amount; any other type opens the popup with the whole list. At least one entry is
			// expected.
			if (rewardvo[0].ctype == "silver")
			{
				Alert.Show ("恭喜你获得银币" + rewardvo[0].num);
			}
			else if(rewardvo[0].ctype == "gold")
			{
				Alert.Show ("恭喜你获得元宝" + rewardvo[0].num);
			}
			else
			{
				RewardPopup.Show( rewardvo );	
			}
			
			NotifyAnObserver("wishProcResult", null);
		}
	}
	
	public void DoWishProcRequest( ASObject obj )
	{
		mSocketManager.PushMessage(18, 9, obj);
	}
}
