/*
 * Holds the client-side state for a floor-climbing tower mode and links it to the server. The
 * constructor registers one socket handler per tower command, plus a server push that reports wipe
 * progress. It also builds a table of special rewards, keyed by floor, from the XML tower records.
 * Public request methods send commands, and the matching callbacks update the shared
 * LockDemonTowerData, the VIP pre-buy data or the rank list, then notify observers by a string
 * key. A list reply with no resets left triggers a pre-buy request, and a bought reset at once
 * sends a reset request.
 */
using System.Collections.Generic;
using UnityEngine;
using Engine;

public class LockDemonTowerModel : Model
{
	/// <summary>
	/// Written to left_time when a wipe starts, until a push replaces it with the server's etime.
	/// </summary>
	private const int wipeTime = 30;
	
    private SocketManager mSocketManager;

    public LockDemonTowerData mLockDemonTowerData;
    /// <summary>
    /// Only floors whose XML record has special above zero get an entry. Dictionary.Add throws if
    /// two records share a tower_floor.
    /// </summary>
    private Dictionary<int, TowerSpecialRewardData> mSpecialRewards;

    // VIP
    public VipPreBuyData mTowerPreBuyData; 
	
    //记录当前扫荡到的层数
    public int curMopUp = 0;
    //自己的排名信息
    public TowerOrderVO mSelfRankInfo;
    //锁妖塔排名信息
    public ListCollection mTowerRankListInfo;

    public LockDemonTowerModel()
    {
        mSocketManager = SocketManager.GetInstance();
        // Each module and command pair is routed to one handler below, so replies reach this model
        // only after construction.
        mSocketManager.RegisterCallback(NetThreadCmdType.Tower, NetTowerModuleCmd.List, GetTowerListCallback);
        mSocketManager.RegisterCallback(NetThreadCmdType.Tower, NetTowerModuleCmd.Reset, ResetTowerCallback);
        mSocketManager.RegisterCallback(NetThreadCmdType.Tower, NetTowerModuleCmd.Wipe, WipeOutTowerCallback);
        mSocketManager.RegisterCallback(NetThreadCmdType.Tower, NetTowerModuleCmd.Rank, RankListCallback);
        mSocketManager.RegisterCallback(NetThreadCmdType.Tower, NetTowerModuleCmd.Buy, BuyChallengeCallback);
        mSocketManager.RegisterCallback(NetThreadCmdType.Tower, NetTowerModuleCmd.BreakWipe, StopWipeCallback);
        mSocketManager.RegisterCallback(NetThreadCmdType.Tower, NetTowerModuleCmd.PreBuy, PreBuyTowerCallback);
        mSocketManager.RegisterCallback(NetThreadCmdType.Tower, NetTowerModuleCmd.BuyReset, BuyTowerResetCallback);
        // 服务器返回
        mSocketManager.RegisterCallback((int)ENetThreadCmdType.Push, NetPushModuleCmd.TowerWipeEnd, WipeOutTowerPushCallback);

        mLockDemonTowerData = new LockDemonTowerData();
        mSpecialRewards = new Dictionary<int, TowerSpecialRewardData>();
        // Reward strings are parsed here, so a malformed special_rewards value fails during
        // construction.
        List<XmlTower> towers = XmlModel.GetAll<XmlTower>();
        foreach (XmlTower item in towers)
        {
            if (item.special > 0)
            {
                TowerSpecialRewardData specialReward = new TowerSpecialRewardData();
                specialReward.floor = item.tower_floor;
                specialReward.itemValues = this.GetSpecialRewardItemValue(item.special_rewards);
                this.mSpecialRewards.Add(item.tower_floor, specialReward);
            } 
        }

        mTowerPreBuyData = new VipPreBuyData();
        
        mTowerRankListInfo = new ListCollection();
    }

    private void GetTowerListCallback(ASObject response, ASObject request)
    {
        // The result is read from the nested "actionResult" key. ResetTowerCallback instead reads
        // it from the whole response.
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            Logger.Log("当前锁妖塔的界面数据转换完毕！");

            mLockDemonTowerData.cur = (int)response["cur"];
            mLockDemonTowerData.max = (int)response["max"];
            mLockDemonTowerData.reset_num = (int)response["reset_num"];
            mLockDemonTowerData.num = (int)response["num"];
            mLockDemonTowerData.gold = (int)response["gold"];
            mLockDemonTowerData.status = (int)response["status"];
            mLockDemonTowerData.left_time = (int)response["left_time"];

            // Observers are notified before any pre-buy request goes out. The pre-buy reply raises
            // its own GetTowerPreBuy event later.
            NotifyAnObserver("GetTowerList", null);

            // 刷新VIP信息
            if (mLockDemonTowerData.reset_num <= 0)
            {
                // With zero or fewer free resets left, VIP purchase data is fetched so that a paid
                // reset can be offered.
                DoPreBuyTower();
            }
        }
        else
        {
            Logger.Log("当前锁妖塔的界面数据返回异常！");
        }
    }

    private void ResetTowerCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (result.result == 1)
        {
            Logger.Log("重置玩家的锁妖塔层数数据转换完毕！");

            // The floor, reset count and challenge count are set locally rather than read from the
            // reply.
            mLockDemonTowerData.cur = 1;
            if (mLockDemonTowerData.reset_num > 0)
                mLockDemonTowerData.reset_num--;
            // The challenge count is always set to 2 after a reset, whatever it was before.
            mLockDemonTowerData.num = 2;
            NotifyAnObserver("ResetTowerSuccess", null);
        }
        else
        {
            Alert.Show(result.msg, string.Empty, (uint)AlertButtonFlags.OK, null, null);
        }
    }

    private void ChallengeTowerCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            Logger.Log("挑战锁妖塔数据转换完毕！");
        }
        else
        {
            Logger.Log("挑战锁妖塔数据返回异常！");
        }
    }

    private void WipeOutTowerCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            // A status of 1 marks a running wipe. The push callback later sets the real status and
            // time.
            mLockDemonTowerData.status = 1;
            mLockDemonTowerData.left_time = wipeTime;
            NotifyAnObserver("GetTowerList", null);
            Logger.Log("扫荡锁妖塔数据转换完毕！");
        }
        else
        {
            Alert.Show(result.msg, string.Empty, (uint)AlertButtonFlags.OK, null, null);
        }
    }

    private void RankListCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {

            mSelfRankInfo = ObjectHelper.Get<TowerOrderVO>(response["selfinfo"]);
			// Each orderlist element must be an ASObject, or the foreach cast throws.
			object[] list = (object[])response["orderlist"];
			ListCollection lCollection = new ListCollection();
			foreach (ASObject one in list)
			{
				TowerOrderVO tovo = ObjectHelper.Get<TowerOrderVO>(one);
                // Every entry is tagged with the Tower value of BossorderVOType, the same value
                // sent with the notification.
                tovo.type = (int)BossorderVOType.Tower;
				lCollection.Add(tovo);
			}
			// The old collection is replaced, not refilled, so anyone holding the previous
			// reference keeps stale data.
			mTowerRankListInfo = lCollection;
			
			 
            NotifyAnObserver("TowerRankListResult", (int)BossorderVOType.Tower);
        }
        else
        {
            Alert.Show(result.msg, string.Empty, (uint)AlertButtonFlags.OK, null, null);
        }
    }

    private void BuyChallengeCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            // A challenge is added only when none are left. If num is already positive, an alert
            // is shown and num stays unchanged, but observers are still notified.
            if (mLockDemonTowerData.num <= 0)
                mLockDemonTowerData.num += 1;
            else
            {
                Alert.Show("购买挑战次数异常！", string.Empty, (uint)AlertButtonFlags.OK, null, null);
            }

            NotifyAnObserver("GetTowerList", null);
            Logger.Log("购买挑战次数数据转换完毕！");
        }
    }

    private void StopWipeCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            // cur comes from the request, that is, the floor passed to DoStopWipeTower, not from
            // the reply.
            int cur = (int)request["cur"];

            mLockDemonTowerData.status = 0;
            mLockDemonTowerData.left_time = 0;
            NotifyAnObserver("GetTowerList", null);

            // For example, cur 5 with curMopUp 3 resets curMopUp to 0 and tells the player that
            // rewards go to the reward center.
            if(cur > curMopUp) //没有完成全部扫荡
            {
                curMopUp = 0;
                LabelAlert.Show("奖励将发放至奖励中心，请前往领取！", null);
            }
            Logger.Log("停止扫荡数据转换完毕！");
        }
        else
        {
            Logger.Log("停止扫荡数据返回异常！");
        }
    }

    // VIP
    private void PreBuyTowerCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            // Both branches copy the same fields, so a failed reply must still carry gold,
            // has_buy, vip_lv and max_buy, or the casts fail.
            mTowerPreBuyData.type = 5;
            mTowerPreBuyData.gold = (int)response["gold"];//初始元宝
            mTowerPreBuyData.has_buy = (int)response["has_buy"];//已经购买的次数
            mTowerPreBuyData.vip_lv = (int)response["vip_lv"];//VIP等级
            mTowerPreBuyData.max_buy = (int)response["max_buy"];//最大购买次数

            NotifyAnObserver("GetTowerPreBuy", null);
            Logger.Log("锁妖塔VIP数据转换完毕！");

        }
        else
        {
            mTowerPreBuyData.type = 5;
            mTowerPreBuyData.gold = (int)response["gold"];//初始元宝
            mTowerPreBuyData.has_buy = (int)response["has_buy"];//已经购买的次数
            mTowerPreBuyData.vip_lv = (int)response["vip_lv"];//VIP等级
            mTowerPreBuyData.max_buy = (int)response["max_buy"];//最大购买次数
            NotifyAnObserver("GetTowerPreBuy", null);
			Logger.Log(result.msg);
        }

    }

    private void BuyTowerResetCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            // Trace: reset_num 0 becomes 1 and a Reset is sent. ResetTowerCallback then sets cur
            // to 1 and brings reset_num back to 0.
            if (mLockDemonTowerData.reset_num <= 0)
            {
                mLockDemonTowerData.reset_num++;
                this.DoResetTower();
            }
            else
            {
                Alert.Show("LockDemonTowerModel code:199 出错啦！", string.Empty, (uint)AlertButtonFlags.OK, null, null);
            }

            // The refresh and the success label run even when the alert branch was taken.
            NotifyAnObserver("GetTowerList", null);
            LabelAlert.Show("购买成功！", null);
            Logger.Log("元宝重置锁妖塔数据转换完毕！");
        }
    }

    private void WipeOutTowerPushCallback(ASObject response, ASObject request)
    {
        // The push is unconditional, with no ActionResult check, and overwrites floor, time and
        // status with server values.
        mLockDemonTowerData.cur = (int)response["cur"];
        mLockDemonTowerData.left_time = (int)response["etime"];
        mLockDemonTowerData.status = (int)response["status"];
        // A status of zero or below means the wipe finished. cur is moved one floor past the
        // reported one.
        if (mLockDemonTowerData.status <= 0)
        {
            mLockDemonTowerData.cur++;
            BattleModel battleMod = ModelManager.GetModel<BattleModel>();
            // The completion label is held back during a battle, but the notification below still
            // fires.
            if (!battleMod.IsBattle)
            {
                LabelAlert.Show("锁妖塔扫荡完成", null);
            }
        }
        NotifyAnObserver("WipeOutTowerSuccess", null);
    }

    public void DoGetTowerList()
    {
        mSocketManager.PushMessage(NetThreadCmdType.Tower, NetTowerModuleCmd.List);
    }

    public void DoResetTower()
    {
        mSocketManager.PushMessage(NetThreadCmdType.Tower, NetTowerModuleCmd.Reset);
    }

    public void DoWipeOutTower(int curFloor)
    {
        // A floor of zero or below sends nothing, with no error. The same guard applies to the buy
        // and stop requests.
        if (curFloor > 0)
        {
            ASObject asObj = new ASObject();
            asObj["cur"] = curFloor;
            mSocketManager.PushMessage(NetThreadCmdType.Tower, NetTowerModuleCmd.Wipe, asObj);
        }
    }
    public void DoRankList()
    {
        mSocketManager.PushMessage(NetThreadCmdType.Tower, NetTowerModuleCmd.Rank);
    }

    public void DoBuyChallengeTower(int curFloor)
    {
        if (curFloor > 0)
        {
            ASObject asObj = new ASObject();
            asObj["cur"] = curFloor;
            mSocketManager.PushMessage(NetThreadCmdType.Tower, NetTowerModuleCmd.Buy, asObj);
        }
    }

    public void DoStopWipeTower(int curFloor)
    {
        if (curFloor > 0)
        {
            ASObject asObj = new ASObject();
            asObj["cur"] = curFloor;
            mSocketManager.PushMessage(NetThreadCmdType.Tower, NetTowerModuleCmd.BreakWipe, asObj);
        }
    }

    // VIP
    public void DoPreBuyTower()
    {
        mSocketManager.PushMessage(NetThreadCmdType.Tower, NetTowerModuleCmd.PreBuy);
    }

    public void DoBuyTowerReset()
    {
        mSocketManager.PushMessage(NetThreadCmdType.Tower, NetTowerModuleCmd.BuyReset);
    }

    /// <summary>
    /// max records the highest floor reached and is raised only when type is zero or below.
    /// Example: cur 7 and max 7 become cur 8 and max 8, while type 1 leaves max at 7.
    /// </summary>
    public void ChallengeTowerSuccess(int type)
    {
        if (type > 0)
        {
            mLockDemonTowerData.cur++;
        }
        else
        {
            mLockDemonTowerData.cur++;
            // Because cur has just been incremented, this test reduces to cur having passed the
            // old max.
            if (mLockDemonTowerData.cur >= mLockDemonTowerData.max)
            {
                mLockDemonTowerData.max = mLockDemonTowerData.cur;
            }
        }

        NotifyAnObserver("FightTowerSuccess", null);
    }

    public void ChallengeTowerFailed()
    {
        // The challenge count is not taken below zero.
        if (mLockDemonTowerData.num > 0)
        {
            mLockDemonTowerData.num--;
        }

        NotifyAnObserver("GetTowerList", null);
    }

    public ItemValue[] GetSpecialRewardItemValue(string rewardStr)
    {
        // The expected format is "type,id,count" entries joined by '|'. For example,
        // "1,100,5|2,3,10" yields two items. Fewer than three fields throws
        // IndexOutOfRangeException, and non-numeric text throws FormatException.
        string[] itemStrs = rewardStr.Split('|');
        int length = itemStrs.Length;
        ItemValue[] items = new ItemValue[length];
		for (int i = 0; i < length; i++)
		{
			string[] fields = itemStrs[i].Split(',');
			ItemValue itemValue = new ItemValue();
			itemValue.type = int.Parse(fields[0]);
			itemValue.id = int.Parse(fields[1]);
			itemValue.count = int.Parse(fields[2]);
			items[i] = itemValue;
		}
		return items;
    }

	public ItemValue[] GetCurFloorSpecialRewardByFloor(int floor)
	{
		// Floors of zero or below show an alert and return null, so callers must handle null.
		if (floor <= 0)
		{
			Alert.Show("数据出错", string.Empty, (uint)AlertButtonFlags.OK, null, null);
			return null;
		}
		// A positive floor with no special reward throws KeyNotFoundException from the dictionary
		// indexer.
		return mSpecialRewards[floor].itemValues;
	}

    public ListCollection GetAllSpecialReward()
    {
        ListCollection reward = new ListCollection();
        // Entries come in Dictionary enumeration order, which is not guaranteed to be sorted by
        // floor.
        foreach (KeyValuePair<int, TowerSpecialRewardData> kvp in mSpecialRewards)
        {
            reward.Add(kvp.Value);
        }

        return reward;
    }

    public bool IsFirstFightTheFloor(int floor)
    {
        if (mLockDemonTowerData != null)
        {
            // Returns true only for floors above the highest recorded floor. With max 10, floor 11
            // is a first fight and floor 10 is not.
            return floor > mLockDemonTowerData.max;
        }

        return false;
    }
}
