/*
 * Keeps the client-side state of the dungeon modes (general, elite and activity dungeon lists, the
 * sweep cooldown, star collection and rank data) and keeps it in step with the server over socket
 * module 4. Public Do* methods push a request under a sub-command number, and the constructor
 * registers one callback per sub-command; each callback parses the response, updates fields and
 * notifies observers by string key. Fights run through BattleModel: a challenge callback
 * subscribes to "BattleFinish" and starts the battle, and the finish handler unsubscribes and
 * updates local progress. EnterDungeonMap must run before any method that reads mCurDungeonVO. A
 * one-second timer counts mDungeonSweepNPCTime down to zero.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using PCState;

public class DungeonModel : Model
{
	/// <summary>
	/// Socket singleton used both to register every callback and to push every request.
	/// </summary>
	private SocketManager mSocketManager;
	public int mCurDungeonType;
	/// <summary>
	/// Holds FubenDungeonListVO entries in the reverse of server order. GeneralDungeonCallback
	/// replaces it whole, and UpdateFightSuccess rebuilds it when a newly revealed dungeon is
	/// added.
	/// </summary>
	public ListCollection mGeneralDungeonList;
	/// <summary>
	/// Seconds left on the sweep countdown. It is set from the server's "ctime" or by
	/// UpdateMopUpSuccess, lowered by one each second by StartMopUpTimerHandler, and zeroed by
	/// CleanQuickProcCallback and StopMopUpTimer.
	/// </summary>
	public int mDungeonSweepNPCTime;
	/// <summary>
	/// Loaded from the server's "clean_time" and raised by one locally after each successful clean
	/// request.
	/// </summary>
	public int mDungeonSweepNPCCleanCount;
	public ItemValue[] mGeneralDungeonBoxReward;
	/// <summary>
	/// Tracks mGeneralDungeonList.Count, including the increment when UpdateFightSuccess appends a
	/// dungeon.
	/// </summary>
	public int mGeneralCount;
	/// <summary>
	/// Dungeon set by EnterDungeonMap. Its dungeon_id goes into the quick-battle, challenge and
	/// star-reward requests, and its npc_info is edited after fights and sweeps.
	/// </summary>
	public FubenDungeonListVO mCurDungeonVO;
	/// <summary>
	/// Rebuilt from scratch by each successful SweepNPCCallback.
	/// </summary>
	public FubenMopUpRewardData mMopUpReward;
	public ListCollection mEliteDungeonList;
	public FubenEliteListVO mCurDungeonEliteVO;
	/// <summary>
	/// Two counters from the server's "proc". Index 0 rises on an elite win while below index 1,
	/// and a purchase raises index 1 only when both are equal.
	/// </summary>
	public int[] mEliteCount;
	public int mDungeonEliteCount;
	/// <summary>
	/// Star total across general dungeons. It is recomputed on load and raised by one each time a
	/// fight earns a star.
	/// </summary>
	public int mCurDungeonAllStar;
	public ListCollection mActivityDungeonList;
	/// <summary>
	/// Activity dungeon of the fight in progress, read by OnActivityBattleFinish to find the entry
	/// whose attempts change.
	/// </summary>
	public int mCurDungeonActivityId;
	/// <summary>
	/// This field and mCurDegree are stored by ChallengeNpcCallback and read after the battle by
	/// UpdateFightSuccess.
	/// </summary>
	private int mCurFightNpcId;
	private int mCurDegree;
	/// <summary>
	/// Filled once in the constructor with every XmlActivityCoins record.
	/// </summary>
	public ListCollection mDungeonCoinsList;
	public VipPreBuyData mFubenPreBuyData;
	/// <summary>
	/// BuyFubenCallback uses this for any ftype other than 1 and resets it to 0 afterwards. A value
	/// of 0 or less there produces an error alert instead.
	/// </summary>
	public int mCurBuyActivityDungeonId;
	public int OpenID = 0;
	public int NodeId = 0;
	public int EliteOpenID = 0;
	public int TabType = 0;
	/// <summary>
	/// Star-collection state written by both star callbacks. Its starGetRewardStateAndId is the key
	/// used to look up XmlCollectStar rewards.
	/// </summary>
	public ChangeHeroStarVO mCollectStarData;
	public FubenOrderListVO mSelfRankInfo;
	public ListCollection mDungeonRankListInfo;
	/// <summary>
	/// Extra reward items from the latest fight or sweep, with null meaning none.
	/// </summary>
	public ItemValue[] mExtraReward;

	/// <summary>
	/// Registers callbacks for sub-commands 1–8, 10–12 and 14–21 of module 4. It also creates empty
	/// collections, so observers can read them before any response arrives.
	/// </summary>
	public DungeonModel()
	{
		this.mSocketManager = SocketManager.GetInstance();
		this.mSocketManager.RegisterCallback(4, 1, new SocketCallback(this.GeneralDungeonCallback), true);
		this.mSocketManager.RegisterCallback(4, 2, new SocketCallback(this.DungeonFightNPCCallback), true);
		this.mSocketManager.RegisterCallback(4, 3, new SocketCallback(this.SweepNPCCallback), true);
		this.mSocketManager.RegisterCallback(4, 4, new SocketCallback(this.EliteCallback), true);
		this.mSocketManager.RegisterCallback(4, 5, new SocketCallback(this.FightEliteNPCCallback), true);
		this.mSocketManager.RegisterCallback(4, 6, new SocketCallback(this.RankListCallback), true);
		this.mSocketManager.RegisterCallback(4, 7, new SocketCallback(this.ChallengeNpcCallback), true);
		this.mSocketManager.RegisterCallback(4, 8, new SocketCallback(this.ChallengeEliteNpcCallback), true);
		this.mSocketManager.RegisterCallback(4, 10, new SocketCallback(this.GetStarRewardCallback), true);
		this.mSocketManager.RegisterCallback(4, 11, new SocketCallback(this.GetActivityDungeonCallback), true);
		this.mSocketManager.RegisterCallback(4, 12, new SocketCallback(this.ChallengeActivityNpcCallback), true);
		this.mSocketManager.RegisterCallback(4, 14, new SocketCallback(this.PreBuyFubenCallback), true);
		this.mSocketManager.RegisterCallback(4, 15, new SocketCallback(this.BuyFubenCallback), true);
		this.mSocketManager.RegisterCallback(4, 16, new SocketCallback(this.CleanQuickProcCallback), true);
		this.mSocketManager.RegisterCallback(4, 17, new SocketCallback(this.GetDungeonSweepDataCallback), true);
		this.mSocketManager.RegisterCallback(4, 18, new SocketCallback(this.AllStarChangeCallback), true);
		this.mSocketManager.RegisterCallback(4, 19, new SocketCallback(this.AllRewardChangeCallback), true);
		this.mSocketManager.RegisterCallback(4, 20, new SocketCallback(this.GetChallengeProcCallback), true);
		this.mSocketManager.RegisterCallback(4, 21, new SocketCallback(this.ResetChallengeProcCallback), true);
		this.mGeneralDungeonList = new ListCollection();
		this.mEliteDungeonList = new ListCollection();
		this.mActivityDungeonList = new ListCollection();
		this.mFubenPreBuyData = new VipPreBuyData();
		this.mDungeonCoinsList = new ListCollection();
		List<XmlActivityCoins> all = XmlModel.GetAll<XmlActivityCoins>();
		for (int i = 0; i < all.Count; i++)
		{
			this.mDungeonCoinsList.Add(all[i]);
		}
		this.mDungeonRankListInfo = new ListCollection();
		this.mCollectStarData = new ChangeHeroStarVO();
	}

	/// <summary>
	/// On success, rebuilds the general list in reverse server order, restarts the sweep countdown
	/// from "ctime" and recomputes the star total. At 13 stars or more it also requests
	/// star-collection state. Observers get "GeneralDungeonResult" with true, while
	/// UpdateFightSuccess sends the same key with false. On failure, only a log entry is written.
	/// </summary>
	private void GeneralDungeonCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			object[] listvo = (object[])response["listvo"];
			ListCollection listCollection = new ListCollection();
			for (int i = 0; i < listvo.Length; i++)
			{
				ASObject dungeonObject = (ASObject)listvo[i];
				FubenDungeonListVO value = ObjectHelper.Get<FubenDungeonListVO>(dungeonObject);
				listCollection.Add(value);
			}
			this.mGeneralDungeonList = listCollection;
			this.mGeneralDungeonList.Reverse();
			this.mGeneralCount = this.mGeneralDungeonList.Count;
			this.mDungeonSweepNPCTime = (int)response["ctime"];
			this.StartMopUpTimer();
			this.mDungeonSweepNPCCleanCount = (int)response["clean_time"];
			// Must come after the list is replaced, because GetCurStarCount sums
			// mGeneralDungeonList.
			this.mCurDungeonAllStar = this.GetCurStarCount();
			if (this.mCurDungeonAllStar >= 13)
			{
				this.DoDungeonCollectStar();
			}
			base.NotifyAnObserver("GeneralDungeonResult", true);
			Logger.Log("普通副本数据转换完毕！");
		}
		else
		{
			Logger.Log("普通副本数据返回异常！");
		}
	}

	private void DungeonFightNPCCallback(ASObject response, ASObject request)
	{
		// The battle data only fills mExtraReward. OnBattleFinish shows the extra-reward popup
		// whenever this is non-null; ChallengeNpcCallback clears it before each fight.
		BattleFightValue battleFightValue = response["data"] as BattleFightValue;
		if (battleFightValue.luckyinfo != null)
		{
			ResourceValue[] luckyinfo = battleFightValue.luckyinfo;
			int luckyCount = luckyinfo.Length;
			ItemValue[] extraReward = new ItemValue[luckyCount];
			for (int i = 0; i < luckyCount; i++)
			{
				ItemValue itemValue = new ItemValue();
				// Same field mapping as GetRewardObject: bid becomes type, id stays id, and num
				// becomes count.
				itemValue.type = luckyinfo[i].bid;
				itemValue.id = luckyinfo[i].id;
				itemValue.count = luckyinfo[i].num;
				extraReward[i] = itemValue;
			}
			this.mExtraReward = extraReward;
		}
	}

	/// <summary>
	/// Folds every round of a sweep into one FubenMopUpRewardData. Resource entries are summed into
	/// silver, soul and exp totals, spoils are merged into itemList, and lucky drops are merged
	/// into mExtraReward. It then spends the attempts through UpdateMopUpSuccess and notifies
	/// "QuickBattleRewardResult" with 3.
	/// </summary>
	private void SweepNPCCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true))
		{
			object[] rewardinfo = (object[])response["rewardinfo"];
			int roundCount = rewardinfo.Length;
			this.mMopUpReward = new FubenMopUpRewardData();
			ListCollection spoilList = new ListCollection();
			List<ItemValue> luckyList = new List<ItemValue>();
			for (int i = 0; i < roundCount; i++)
			{
				RewardInfoVO rewardInfoVO = ObjectHelper.Get<RewardInfoVO>(rewardinfo[i]);
				int j;
				for (j = 0; j < rewardInfoVO.rewardinfo.Length; j++)
				{
					// Only bid 9 entries with ids 99901, 99903 or 99911 are counted. Any other
					// entry in rewardinfo adds nothing to the totals.
					if (rewardInfoVO.rewardinfo[j].bid == 9)
					{
						if (rewardInfoVO.rewardinfo[j].id == 99901)
						{
							this.mMopUpReward.silverNum += rewardInfoVO.rewardinfo[j].num;
						}
						else if (rewardInfoVO.rewardinfo[j].id == 99903)
						{
							this.mMopUpReward.soulNum += rewardInfoVO.rewardinfo[j].num;
						}
						else if (rewardInfoVO.rewardinfo[j].id == 99911)
						{
							this.mMopUpReward.expNum += rewardInfoVO.rewardinfo[j].num;
						}
					}
				}
				for (j = 0; j < rewardInfoVO.spoils.Length; j++)
				{
					// Scans the merged list for an entry with the same type and id. A stackable
					// match adds num to that count, and a non-stackable match appends a separate
					// entry. If the scan reaches the last entry with no match, the spoil is
					// appended. Example: with [(1,10,2)], spoil (1,10,3) of a stackable type gives
					// (1,10,5), while spoil (1,20,1) appends.
					if (spoilList.Count > 0)
					{
						for (int k = 0; k < spoilList.Count; k++)
						{
							ItemValue itemValue = (ItemValue)spoilList[k];
							// A spoil with bid 1 and id at most 0 means an empty round and is only
							// logged. The first spoil skips it the same way below.
							if (rewardInfoVO.spoils[j].bid == 1 && rewardInfoVO.spoils[j].id <= 0)
							{
								Logger.Log("第" + j + "次战斗没有获得任何奖励！");
							}
							else
							{
								if (itemValue.type == rewardInfoVO.spoils[j].bid && itemValue.id == rewardInfoVO.spoils[j].id)
								{
									if (this.isStacking(itemValue.type))
									{
										itemValue.count += rewardInfoVO.spoils[j].num;
										spoilList.UpdateItem(itemValue);
									}
									else
									{
										spoilList.Add(this.GetRewardObject(rewardInfoVO.spoils[j]));
									}
									// Stops after the first match, so a spoil is merged into one
									// entry only.
									break;
								}
								if (k + 1 == spoilList.Count)
								{
									spoilList.Add(this.GetRewardObject(rewardInfoVO.spoils[j]));
									// Add grows the list, so without this break the loop would
									// reach the entry just added, match it and count the spoil
									// twice.
									break;
								}
							}
						}
					}
					else if (rewardInfoVO.spoils[j].bid != 1 || rewardInfoVO.spoils[j].id > 0)
					{
						spoilList.Add(this.GetRewardObject(rewardInfoVO.spoils[j]));
					}
				}
				// Lucky drops merge with the same match-or-append rule, but no entry is filtered
				// out as empty.
				for (j = 0; j < rewardInfoVO.luckyinfo.Length; j++)
				{
					if (luckyList.Count > 0)
					{
						for (int l = 0; l < luckyList.Count; l++)
						{
							ItemValue luckyItem = luckyList[l];
							if (luckyItem.type == rewardInfoVO.luckyinfo[j].bid && luckyItem.id == rewardInfoVO.luckyinfo[j].id)
							{
								if (this.isStacking(luckyItem.type))
								{
									luckyItem.count += rewardInfoVO.luckyinfo[j].num;
									// The modified entry is stored back by index after its count
									// changes.
									luckyList[l] = luckyItem;
								}
								else
								{
									luckyList.Add(this.GetRewardObject(rewardInfoVO.luckyinfo[j]));
								}
								break;
							}
							if (l + 1 == luckyList.Count)
							{
								luckyList.Add(this.GetRewardObject(rewardInfoVO.luckyinfo[j]));
								// Needed for the same reason as the break in the spoil loop: the
								// appended entry would otherwise be visited and matched again.
								break;
							}
						}
					}
					else
					{
						luckyList.Add(this.GetRewardObject(rewardInfoVO.luckyinfo[j]));
					}
				}
			}
			this.mMopUpReward.itemList = spoilList;
			// Copies each merged lucky entry into a new array. With no lucky drops this is an
			// empty array rather than null, and mExtraReward is replaced either way.
			ItemValue[] extraReward = new ItemValue[luckyList.Count];
			for (int m = 0; m < luckyList.Count; m++)
			{
				ItemValue extraItem = new ItemValue();
				extraItem.type = luckyList[m].type;
				extraItem.id = luckyList[m].id;
				extraItem.count = luckyList[m].count;
				extraReward[m] = extraItem;
			}
			this.mExtraReward = extraReward;
			// npc_id and type_army are read back from the request that DoQuickBattle built.
			int npcId = (int)request["npc_id"];
			this.mMopUpReward.difficulty = (int)request["type_army"];
			this.UpdateMopUpSuccess(npcId, this.mMopUpReward.difficulty);
			base.NotifyAnObserver("QuickBattleRewardResult", 3);
		}
	}

	/// <summary>
	/// Converts a server reward (bid, id, num) into an ItemValue (type, id, count).
	/// </summary>
	private ItemValue GetRewardObject(FubenRewardVO spoil)
	{
		return new ItemValue
		{
			type = spoil.bid,
			id = spoil.id,
			count = spoil.num
		};
	}

	/// <summary>
	/// Looks up the XmlBagBaseCell record keyed by the reward type. A stacking value of exactly 1
	/// makes the merge add counts instead of appending duplicates.
	/// </summary>
	private bool isStacking(int type)
	{
		return XmlModel.Get<XmlBagBaseCell>(type).stacking == 1;
	}

	/// <summary>
	/// On success, copies each "proc" value into mEliteCount and rebuilds the elite list in reverse
	/// server order. On failure, the server's message is shown in an alert. OnEliteBattleFinish
	/// re-requests this after every elite win, so the list and counters come from the server rather
	/// than from local edits.
	/// </summary>
	private void EliteCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			object[] proc = (object[])response["proc"];
			this.mEliteCount = new int[proc.Length];
			for (int i = 0; i < proc.Length; i++)
			{
				this.mEliteCount[i] = (int)proc[i];
			}
			object[] listvo = (object[])response["listvo"];
			ListCollection listCollection = new ListCollection();
			for (int j = 0; j < listvo.Length; j++)
			{
				ASObject dungeonObject = (ASObject)listvo[j];
				FubenEliteListVO value = ObjectHelper.Get<FubenEliteListVO>(dungeonObject);
				listCollection.Add(value);
			}
			this.mEliteDungeonList = listCollection;
			this.mEliteDungeonList.Reverse();
			this.mDungeonEliteCount = this.mEliteDungeonList.Count;
			base.NotifyAnObserver("EliteDungeonResult", null);
			Logger.Log("精英副本数据转换完毕！");
		}
		else
		{
			Alert.Show(actionResult.msg, string.Empty, (uint)AlertButtonFlags.OK, null, null);
		}
	}

	private void FightEliteNPCCallback(ASObject response, ASObject request)
	{
	}

	/// <summary>
	/// Stores the player's own rank entry and rebuilds the rank list. Every listed entry is tagged
	/// with type 1; the self entry is not tagged. Observers get "DungeonRankListResult" with 1.
	/// </summary>
	private void RankListCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			this.mSelfRankInfo = ObjectHelper.Get<FubenOrderListVO>(response["selfinfo"]);
			object[] listvo = (object[])response["listvo"];
			ListCollection listCollection = new ListCollection();
			for (int i = 0; i < listvo.Length; i++)
			{
				ASObject rankObject = (ASObject)listvo[i];
				FubenOrderListVO fubenOrderListVO = ObjectHelper.Get<FubenOrderListVO>(rankObject);
				fubenOrderListVO.type = 1;
				listCollection.Add(fubenOrderListVO);
			}
			this.mDungeonRankListInfo = listCollection;
			base.NotifyAnObserver("DungeonRankListResult", 1);
		}
		else
		{
			Alert.Show(actionResult.msg, string.Empty, (uint)AlertButtonFlags.OK, null, null);
		}
	}

	/// <summary>
	/// Remembers the npc and difficulty for UpdateFightSuccess and builds the battle input from the
	/// request fields and the server's hero list. It subscribes to the battle's finish event before
	/// StartBattle, so the handler is in place when the battle ends.
	/// </summary>
	private void ChallengeNpcCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true))
		{
			this.mCurFightNpcId = (int)request["npc_id"];
			this.mCurDegree = (int)request["type_army"];
			BattleModel model = ModelManager.GetModel<BattleModel>();
			BattleDungeonValue battleDungeonValue = new BattleDungeonValue();
			battleDungeonValue.dungeonID = (int)request["dungeon_id"];
			battleDungeonValue.npcID = (int)request["npc_id"];
			battleDungeonValue.armyType = (int)request["type_army"];
			battleDungeonValue.heroes = ObjectHelper.Get<List<BattleArmyValue>>(response["herolist"]);
			model.AddObserver("BattleFinish", new NotificationObserver(this.OnBattleFinish));
			this.mExtraReward = null;
			model.StartBattle(battleDungeonValue);
		}
	}

	/// <summary>
	/// Unsubscribes before anything else, so this handler runs once per fight; the new delegate
	/// equals the one added because it has the same target and method. A victory updates local
	/// progress through UpdateFightSuccess, and a defeat calls UpdateFightFailed.
	/// </summary>
	private void OnBattleFinish(object data)
	{
		BattleModel model = ModelManager.GetModel<BattleModel>();
		model.RemoveObserver("BattleFinish", new NotificationObserver(this.OnBattleFinish));
		if (model.Result == BattleResult.Victory)
		{
			this.UpdateFightSuccess();
			if (this.mExtraReward != null)
			{
				base.NotifyAnObserver("DungeonFightExtraResult", null);
			}
			Logger.Log("副本战斗胜利！");
		}
		else
		{
			this.UpdateFightFailed();
			Logger.Log("副本战斗失败！");
		}
	}

	/// <summary>
	/// Unlike the general challenge, it stores no npc or difficulty. The finish handler refreshes
	/// the elite data from the server instead.
	/// </summary>
	private void ChallengeEliteNpcCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			BattleEliteValue battleEliteValue = new BattleEliteValue();
			battleEliteValue.eliteID = (int)request["elite_id"];
			battleEliteValue.heroes = ObjectHelper.Get<List<BattleArmyValue>>(response["herolist"]);
			BattleModel model = ModelManager.GetModel<BattleModel>();
			model.AddObserver("BattleFinish", new NotificationObserver(this.OnEliteBattleFinish));
			model.StartBattle(battleEliteValue);
		}
		else
		{
			Alert.Show(actionResult.msg, string.Empty, (uint)AlertButtonFlags.OK, null, null);
		}
	}

	/// <summary>
	/// A victory re-requests the whole elite list and counters, then notifies
	/// "EliteDungeonFightSuccess". A defeat calls UpdateEliteFightFailed.
	/// </summary>
	private void OnEliteBattleFinish(object data)
	{
		BattleModel model = ModelManager.GetModel<BattleModel>();
		model.RemoveObserver("BattleFinish", new NotificationObserver(this.OnEliteBattleFinish));
		if (model.Result == BattleResult.Victory)
		{
			this.DoInitializeEliteDungeon();
			base.NotifyAnObserver("EliteDungeonFightSuccess", null);
			Logger.Log("精英副本战斗胜利！");
		}
		else
		{
			this.UpdateEliteFightFailed();
			Logger.Log("精英副本战斗失败！");
		}
	}

	/// <summary>
	/// On success, shows the returned rewards in a popup and notifies observers. A failed result
	/// produces neither a popup nor a notification.
	/// </summary>
	private void GetStarRewardCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			List<ResourceValue> objs = ObjectHelper.Get<List<ResourceValue>>(response["rewardvo"]);
			RewardPopup.Show(objs, null, string.Empty);
			base.NotifyAnObserver("GetDungeonStarReward", null);
		}
	}

	/// <summary>
	/// Unlike the general and elite lists, this list keeps the server order. Observers get
	/// "ActivityDungeonResult" with false.
	/// </summary>
	private void GetActivityDungeonCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			object[] listvo = (object[])response["listvo"];
			ListCollection listCollection = new ListCollection();
			for (int i = 0; i < listvo.Length; i++)
			{
				ASObject dungeonObject = (ASObject)listvo[i];
				FubenActivityListVO value = ObjectHelper.Get<FubenActivityListVO>(dungeonObject);
				listCollection.Add(value);
			}
			this.mActivityDungeonList = listCollection;
			base.NotifyAnObserver("ActivityDungeonResult", false);
		}
		else
		{
			Alert.Show(actionResult.msg, string.Empty, (uint)AlertButtonFlags.OK, null, null);
		}
	}

	private void ChallengeActivityNpcCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			// Kept so OnActivityBattleFinish can find the dungeon whose attempts change.
			this.mCurDungeonActivityId = (int)request["dungeon_id"];
			BattleModel model = ModelManager.GetModel<BattleModel>();
			BattleActivityDungeonValue battleActivityDungeonValue = new BattleActivityDungeonValue();
			battleActivityDungeonValue.dungeonID = (int)request["dungeon_id"];
			battleActivityDungeonValue.heroes = ObjectHelper.Get<List<BattleArmyValue>>(response["herolist"]);
			model.AddObserver("BattleFinish", new NotificationObserver(this.OnActivityBattleFinish));
			model.StartBattle(battleActivityDungeonValue);
			Logger.Log("请求活动副本战斗返回数据！");
		}
		else
		{
			Alert.Show(actionResult.msg, string.Empty, (uint)AlertButtonFlags.OK, null, null);
		}
	}

	/// <summary>
	/// A victory decrements proc on each entry matching mCurDungeonActivityId; a proc already at 0
	/// or below is only logged. On defeat, only dungeon 250003 also loses an attempt, and only then
	/// are observers notified. Example: proc 2 becomes 1 after a win.
	/// </summary>
	private void OnActivityBattleFinish(object data)
	{
		BattleModel model = ModelManager.GetModel<BattleModel>();
		model.RemoveObserver("BattleFinish", new NotificationObserver(this.OnActivityBattleFinish));
		if (model.Result == BattleResult.Victory)
		{
			foreach (FubenActivityListVO current in this.mActivityDungeonList)
			{
				if (current.dungeon_id == this.mCurDungeonActivityId)
				{
					if (current.proc > 0)
					{
						current.proc--;
					}
					else
					{
						Logger.Log("活动副本战斗胜利剩余次数异常！");
					}
				}
			}
			base.NotifyAnObserver("ActivityDungeonResult", false);
			Logger.Log("活动副本战斗胜利！");
		}
		else
		{
			if (this.mCurDungeonActivityId == 250003)
			{
				foreach (FubenActivityListVO current in this.mActivityDungeonList)
				{
					if (current.dungeon_id == this.mCurDungeonActivityId)
					{
						if (current.proc > 0)
						{
							current.proc--;
						}
						else
						{
							Logger.Log("活动副本战斗胜利剩余次数异常！");
						}
					}
				}
				base.NotifyAnObserver("ActivityDungeonResult", false);
			}
			Logger.Log("活动副本战斗失败！");
		}
	}

	/// <summary>
	/// Stores the purchase quote: ftype comes from the request, and gold, has_buy, vip_lv and
	/// max_buy come from the response.
	/// </summary>
	private void PreBuyFubenCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			this.mFubenPreBuyData.type = (int)request["ftype"];
			this.mFubenPreBuyData.gold = (int)response["gold"];
			this.mFubenPreBuyData.has_buy = (int)response["has_buy"];
			this.mFubenPreBuyData.vip_lv = (int)response["vip_lv"];
			this.mFubenPreBuyData.max_buy = (int)response["max_buy"];
			base.NotifyAnObserver("GetFubenPreBuy", null);
		}
		else
		{
			Alert.Show(actionResult.msg, string.Empty, (uint)AlertButtonFlags.OK, null, null);
		}
	}

	/// <summary>
	/// ftype 1 buys an elite attempt. It raises mEliteCount[1] only when the used count equals the
	/// limit; otherwise an error alert is shown. Example: [3,3] becomes [3,4], which lets
	/// UpdateEliteFightSuccess raise index 0 once more. Any other ftype gives one attempt back to
	/// the activity dungeon held in mCurBuyActivityDungeonId, but only if its proc is at 0 or
	/// below.
	/// </summary>
	private void BuyFubenCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response, true))
		{
			int ftype = (int)request["ftype"];
			if (ftype == 1)
			{
				// Returns quietly if elite data was never loaded, since the comparison below
				// indexes the array.
				if (this.mEliteCount == null)
				{
					return;
				}
				if (this.mEliteCount[0] == this.mEliteCount[1])
				{
					this.mEliteCount[1]++;
					base.NotifyAnObserver("EliteDungeonFightSuccess", null);
					LabelAlert.Show("购买成功！", null);
				}
				else
				{
					Alert.Show("DungeonModel code:390 出错了！", string.Empty, (uint)AlertButtonFlags.OK, null, null);
				}
			}
			else if (this.mCurBuyActivityDungeonId > 0)
			{
				foreach (FubenActivityListVO current in this.mActivityDungeonList)
				{
					if (current.dungeon_id == this.mCurBuyActivityDungeonId)
					{
						if (current.proc <= 0)
						{
							current.proc++;
						}
						else
						{
							Logger.Log("活动副本购买次数异常！");
						}
					}
				}
				base.NotifyAnObserver("ActivityDungeonResult", false);
				this.mCurBuyActivityDungeonId = 0;
			}
			else
			{
				Alert.Show("DungeonModel code:411 出错了！", string.Empty, (uint)AlertButtonFlags.OK, null, null);
			}
		}
	}

	/// <summary>
	/// With the countdown at zero, the next timer tick sees 0 and calls StopMopUpTimer, so no extra
	/// stop call is needed here.
	/// </summary>
	private void CleanQuickProcCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response, true))
		{
			this.mDungeonSweepNPCTime = 0;
			this.mDungeonSweepNPCCleanCount++;
			base.NotifyAnObserver("DungeonTopupCleanResult", null);
		}
	}

	/// <summary>
	/// Reloads only the sweep countdown and the clean count, and restarts the countdown. Unlike
	/// GeneralDungeonCallback, it sends no notification.
	/// </summary>
	private void GetDungeonSweepDataCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			this.mDungeonSweepNPCTime = (int)response["ctime"];
			this.StartMopUpTimer();
			this.mDungeonSweepNPCCleanCount = (int)response["clean_time"];
		}
		else
		{
			Alert.Show(actionResult.msg, string.Empty, (uint)AlertButtonFlags.OK, null, null);
		}
	}

	private void AllStarChangeCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (actionResult.result == 1)
		{
			// has, pnum and star_id replace the star-collection state whole.
			this.mCollectStarData.starGetRewardStateAndId = (int)response["has"];
			this.mCollectStarData.hasNum = (int)response["pnum"];
			this.mCollectStarData.starId = (int)response["star_id"];
			base.NotifyAnObserver("GetCollectStarSuccess", null);
		}
		else
		{
			Alert.Show(actionResult.msg, string.Empty, (uint)AlertButtonFlags.OK, null, null);
		}
	}

	/// <summary>
	/// Looks up the reward using the star id held before this response. The state is overwritten
	/// only afterwards, so moving those assignments above the lookup would show the wrong reward.
	/// is_gold above 0 selects reward2, otherwise reward1. On failure, "DungeonCollectStarResult"
	/// is still sent, so observers hear back either way.
	/// </summary>
	private void AllRewardChangeCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true))
		{
			int isGold = (int)request["is_gold"];
			XmlCollectStar xmlCollectStar = XmlModel.Get<XmlCollectStar>(this.mCollectStarData.starGetRewardStateAndId);
			ResourceValue resourceValue;
			if (isGold > 0)
			{
				resourceValue = this.GetResourceValue(xmlCollectStar.reward2);
			}
			else
			{
				resourceValue = this.GetResourceValue(xmlCollectStar.reward1);
			}
			List<ResourceValue> list = new List<ResourceValue>();
			list.Add(resourceValue);
			RewardPopup.Show(list, null, string.Empty);
			this.mCollectStarData.starGetRewardStateAndId = (int)response["has"];
			this.mCollectStarData.hasNum = (int)response["pnum"];
			this.mCollectStarData.starId = (int)response["star_id"];
			base.NotifyAnObserver("DungeonCollectStarResult", null);
			base.NotifyAnObserver("GetCollectStarSuccess", null);
		}
		else
		{
			base.NotifyAnObserver("DungeonCollectStarResult", null);
		}
	}

	/// <summary>
	/// Packages num, gold and proc_count and passes them to observers as the notification payload.
	/// </summary>
	private void GetChallengeProcCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true))
		{
			DungeonGoldBuyFightData dungeonGoldBuyFightData = new DungeonGoldBuyFightData();
			dungeonGoldBuyFightData.num = (int)response["num"];
			dungeonGoldBuyFightData.gold = (int)response["gold"];
			dungeonGoldBuyFightData.proc_count = (int)response["proc_count"];
			base.NotifyAnObserver("DungeonGoldBuyFightResult", dungeonGoldBuyFightData);
		}
	}

	/// <summary>
	/// Sets the fight count of the matching node to 0 and sends that node with the notification,
	/// then returns after the first match. If the dungeon or node is not in the list, nothing is
	/// notified.
	/// </summary>
	private void ResetChallengeProcCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response, true))
		{
			int dungeonId = (int)request["dungeon_id"];
			int npcId = (int)request["npc_id"];
			foreach (FubenDungeonListVO current in this.mGeneralDungeonList)
			{
				if (current.dungeon_id == dungeonId)
				{
					for (int i = 0; i < current.npc_info.Length; i++)
					{
						DungeonNpcArmyInfoVO dungeonNpcArmyInfoVO = current.npc_info[i];
						if (dungeonNpcArmyInfoVO.npc_id == npcId)
						{
							dungeonNpcArmyInfoVO.fight = 0;
							base.NotifyAnObserver("DungeonGoldBuyFightSuuccess", dungeonNpcArmyInfoVO);
							return;
						}
					}
				}
			}
		}
	}

	public void DoInitializeGeneralDungeon()
	{
		// Module 4, sub-command 1; the answer arrives in GeneralDungeonCallback.
		this.mSocketManager.PushMessage(4, 1, null);
		Logger.Log("请求初始化普通副本数据！");
	}

	/// <summary>
	/// type_army must be positive, or only a log entry is written. The dungeon id comes from
	/// mCurDungeonVO. SweepNPCCallback reads npc_id and type_army back from this request.
	/// </summary>
	public void DoQuickBattle(int type_army, int npc_id)
	{
		if (type_army > 0)
		{
			ASObject param = new ASObject();
			param["dungeon_id"] = this.mCurDungeonVO.dungeon_id;
			param["npc_id"] = npc_id;
			param["type_army"] = type_army;
			this.mSocketManager.PushMessage(4, 3, param);
		}
		else
		{
			Logger.Log("请求快速战斗数据异常！");
		}
	}

	public void DoRankList()
	{
		this.mSocketManager.PushMessage(4, 6, null);
	}

	/// <summary>
	/// Same parameters as DoQuickBattle, but on sub-command 7. ChallengeNpcCallback reads them back
	/// to start the battle.
	/// </summary>
	public void DoChallengeNpc(int type_army, int npc_id)
	{
		if (type_army > 0)
		{
			ASObject param = new ASObject();
			param["dungeon_id"] = this.mCurDungeonVO.dungeon_id;
			param["npc_id"] = npc_id;
			param["type_army"] = type_army;
			this.mSocketManager.PushMessage(4, 7, param);
		}
		else
		{
			Logger.Log("请求战斗数据异常！");
		}
	}

	/// <summary>
	/// Also called after each elite win and when a cleared stronghold unlocks an elite dungeon.
	/// </summary>
	public void DoInitializeEliteDungeon()
	{
		this.mSocketManager.PushMessage(4, 4, null);
	}

	public void DoChallengeEliteNpc(int elite_id)
	{
		if (elite_id > 0)
		{
			ASObject param = new ASObject();
			param["elite_id"] = elite_id;
			this.mSocketManager.PushMessage(4, 8, param);
		}
		else
		{
			Logger.Log("请求精英副本战斗数据异常！");
		}
	}

	/// <summary>
	/// cstar must be positive. The dungeon id comes from mCurDungeonVO.
	/// </summary>
	public void DoGetStarReward(int cstar)
	{
		if (cstar > 0)
		{
			ASObject param = new ASObject();
			param["dungeon_id"] = this.mCurDungeonVO.dungeon_id;
			param["cstar"] = cstar;
			this.mSocketManager.PushMessage(4, 10, param);
		}
		else
		{
			Logger.Log("请求获取星星奖励数据异常！");
		}
	}

	public void DoGetActivityFuben()
	{
		this.mSocketManager.PushMessage(4, 11, null);
	}

	public void DoChallengeActivityNpc(int dungeon_id)
	{
		if (dungeon_id > 0)
		{
			ASObject param = new ASObject();
			param["dungeon_id"] = dungeon_id;
			this.mSocketManager.PushMessage(4, 12, param);
		}
		else
		{
			Logger.Log("请求精英副本战斗数据异常！");
		}
	}

	/// <summary>
	/// ftype must be positive; the callback copies it into mFubenPreBuyData.type.
	/// </summary>
	public void DoPreBuyFuben(int ftype)
	{
		if (ftype > 0)
		{
			ASObject param = new ASObject();
			param["ftype"] = ftype;
			this.mSocketManager.PushMessage(4, 14, param);
		}
		else
		{
			Logger.Log("请求购买副本的额外次数提前量数据异常！");
		}
	}

	/// <summary>
	/// In BuyFubenCallback, ftype 1 means an elite attempt and any other positive value means an
	/// activity attempt.
	/// </summary>
	public void DoBuyFuben(int ftype)
	{
		if (ftype > 0)
		{
			ASObject param = new ASObject();
			param["ftype"] = ftype;
			this.mSocketManager.PushMessage(4, 15, param);
		}
		else
		{
			Logger.Log("请求购买副本的额外次数提前量数据异常！");
		}
	}

	public void DoCleanQuickProc()
	{
		this.mSocketManager.PushMessage(4, 16, null);
	}

	public void DoDungeonSweepData()
	{
		this.mSocketManager.PushMessage(4, 17, null);
	}

	/// <summary>
	/// Also called when the star total reaches 13 on load or after a fight.
	/// </summary>
	public void DoDungeonCollectStar()
	{
		this.mSocketManager.PushMessage(4, 18, null);
	}

	/// <summary>
	/// stars must be positive. An isGold above 0 makes AllRewardChangeCallback show reward2.
	/// </summary>
	public void DoDungeonCollectStarReward(int stars, int isGold)
	{
		if (stars > 0)
		{
			ASObject param = new ASObject();
			param["star"] = stars;
			param["is_gold"] = isGold;
			this.mSocketManager.PushMessage(4, 19, param);
		}
		else
		{
			Logger.Log("请求领取集星奖励数据异常！");
		}
	}

	public void DoDungeonGetChallengeProc()
	{
		this.mSocketManager.PushMessage(4, 20, null);
	}

	/// <summary>
	/// Both ids must be positive. ResetChallengeProcCallback uses them to find the node to reset.
	/// </summary>
	public void DoDungeonBuyChallengeProc(int dungeonId, int npcId)
	{
		if (dungeonId > 0 && npcId > 0)
		{
			ASObject param = new ASObject();
			param["dungeon_id"] = dungeonId;
			param["npc_id"] = npcId;
			this.mSocketManager.PushMessage(4, 21, param);
		}
		else
		{
			Logger.Log("请求购买当前副本节点次数数据异常！");
		}
	}

	public void EnterDungeonMap(FubenDungeonListVO voData)
	{
		this.mCurDungeonVO = voData;
	}

	/// <summary>
	/// Parses entries of the form "type,id,count" separated by '|'. Example: "1,10,2|6,20,1" gives
	/// two items, (1,10,2) and (6,20,1). A non-numeric field, including an empty input string,
	/// makes int.Parse throw FormatException. An entry with fewer than three fields throws
	/// IndexOutOfRangeException.
	/// </summary>
	public void OpenDungeonBoxReward(string boxReward, int boxId)
	{
		string[] entries = boxReward.Split(new char[]
		{
			'|'
		});
		int count = entries.Length;
		ItemValue[] rewards = new ItemValue[count];
		for (int i = 0; i < count; i++)
		{
			string[] fields = entries[i].Split(new char[]
			{
				','
			});
			ItemValue itemValue = new ItemValue();
			itemValue.type = int.Parse(fields[0]);
			itemValue.id = int.Parse(fields[1]);
			itemValue.count = int.Parse(fields[2]);
			rewards[i] = itemValue;
		}
		this.mGeneralDungeonBoxReward = rewards;
	}

	public void EnterDungeonEliteFight(FubenEliteListVO voData)
	{
		this.mCurDungeonEliteVO = voData;
	}

	/// <summary>
	/// Applies a general-dungeon win to local state, using the XmlStronghold record of the fought
	/// npc. A first clear marks the node beaten, opens the next mission and may append the dungeon
	/// after it. A clear at a higher difficulty than recorded adds a star and updates box states.
	/// The attempt count rises up to fight_times. Afterwards the next stronghold node is revealed
	/// and observers are notified.
	/// </summary>
	public void UpdateFightSuccess()
	{
		XmlStronghold xmlStronghold = XmlModel.Get<XmlStronghold>(this.mCurFightNpcId);
		foreach (DungeonNpcArmyInfoVO current in this.mCurDungeonVO.npc_info)
		{
			if (current.npc_id == this.mCurFightNpcId)
			{
				// Unlocks happen only on the first clear of a node.
				if (current.is_beat <= 0)
				{
					current.is_beat = 1;
					if (xmlStronghold.next_mission_id > 0)
					{
						foreach (FubenDungeonListVO dungeon in this.mGeneralDungeonList)
						{
							if (dungeon.dungeon_id == xmlStronghold.next_mission_id)
							{
								dungeon.is_open = 1;
								// Shows only the first node of the opened dungeon; later nodes
								// appear through next_stronghold on later wins.
								dungeon.npc_info[0].show = 1;
								break;
							}
						}
						int i = 0;
						XmlDungeon xmlDungeon = XmlModel.Get<XmlDungeon>(xmlStronghold.next_mission_id);
						if (xmlDungeon.next_dungeon > 0)
						{
							XmlDungeon xmlNextDungeon = XmlModel.Get<XmlDungeon>(xmlDungeon.next_dungeon);
							// Placeholder for the dungeon after the opened one: it is locked, has
							// zero stars, one box-state slot per star_level threshold, and one npc
							// entry per cpoint id.
							FubenDungeonListVO fubenDungeonListVO = new FubenDungeonListVO();
							fubenDungeonListVO.dungeon_id = xmlNextDungeon.id;
							fubenDungeonListVO.is_open = 0;
							fubenDungeonListVO.cur_star = 0;
							fubenDungeonListVO.all_stars = xmlNextDungeon.all_stars;
							int boxCount = xmlNextDungeon.star_level.Split(new char[]
							{
								','
							}).Length;
							fubenDungeonListVO.change = new int[boxCount];
							i = 0;
							while (i < fubenDungeonListVO.change.Length)
							{
								fubenDungeonListVO.change[i] = 0;
								i++;
							}
							int npcCount = xmlNextDungeon.cpoint.Length;
							fubenDungeonListVO.npc_info = new DungeonNpcArmyInfoVO[npcCount];
							i = 0;
							while (i < npcCount)
							{
								fubenDungeonListVO.npc_info[i] = new DungeonNpcArmyInfoVO();
								fubenDungeonListVO.npc_info[i].npc_id = xmlNextDungeon.cpoint[i];
								i++;
							}
							// Copies the list back to front, appends the new entry, then reverses,
							// which puts the new entry first and keeps the rest in order. Example:
							// [A,B] becomes [B,A], then [B,A,N], then [N,A,B].
							ListCollection listCollection = new ListCollection();
							i = this.mGeneralDungeonList.Count;
							while (i > 0)
							{
								listCollection.Add(this.mGeneralDungeonList[i - 1]);
								i--;
							}
							listCollection.Add(fubenDungeonListVO);
							this.mGeneralDungeonList = listCollection;
							this.mGeneralDungeonList.Reverse();
							this.mGeneralCount++;
						}
						base.NotifyAnObserver("DungeonOpenNextAlert", null);
					}
					if (xmlStronghold.next_elite_dungeon_id > 0)
					{
						// Re-requests elite data if it is already loaded, or if the user is level
						// 15 or higher.
						if (this.mEliteDungeonList.Count > 0)
						{
							this.DoInitializeEliteDungeon();
						}
						else if (GlobalModel.GetUser().level >= 15)
						{
							this.DoInitializeEliteDungeon();
						}
					}
				}
				// Any clear above the recorded degree adds exactly one star, and degree rises by
				// one, up to 3. Example: degree 1 cleared at difficulty 3 becomes degree 2 with
				// one more star.
				if (this.mCurDegree > current.degree)
				{
					if (current.degree < 3)
					{
						current.degree++;
					}
					this.mCurDungeonVO.cur_star++;
					this.mCurDungeonAllStar++;
					XmlDungeon xmlCurDungeon = XmlModel.Get<XmlDungeon>(this.mCurDungeonVO.dungeon_id);
					string[] starLevels = xmlCurDungeon.star_level.Split(new char[]
					{
						','
					});
					for (int i = 0; i < starLevels.Length; i++)
					{
						// Box state 2 is set by UpdateBoxRewardData for a claimed box, so such
						// boxes are not reset to 1. Example: with star_level "3,6,9" and cur_star
						// 6, slots 0 and 1 become 1.
						if (this.mCurDungeonVO.cur_star >= int.Parse(starLevels[i]) && this.mCurDungeonVO.change[i] < 2)
						{
							this.mCurDungeonVO.change[i] = 1;
						}
					}
				}
				if (current.fight < xmlStronghold.fight_times)
				{
					current.fight++;
				}
				// Uses == 13, so the request fires only when the total lands exactly on 13. The
				// load path uses >= 13 instead.
				if (this.mCurDungeonAllStar == 13)
				{
					this.DoDungeonCollectStar();
				}
				break;
			}
		}
		// Runs whether or not the fought node was found. It reveals the first still-hidden node
		// whose id is next_stronghold.
		if (xmlStronghold.next_stronghold > 0)
		{
			foreach (DungeonNpcArmyInfoVO node in this.mCurDungeonVO.npc_info)
			{
				if (node.npc_id == xmlStronghold.next_stronghold && node.show == 0)
				{
					node.show = 1;
					node.isPlay = true;
					Logger.Log("开放下一节点！");
					break;
				}
			}
		}
		base.NotifyAnObserver("GeneralDungeonFightSuccess", null);
		base.NotifyAnObserver("GeneralDungeonResult", false);
	}

	public void UpdateFightFailed()
	{
	}

	/// <summary>
	/// Sums cur_star over the general list, skipping values of 0 or below; an empty list gives 0.
	/// </summary>
	public int GetCurStarCount()
	{
		int starCount = 0;
		foreach (FubenDungeonListVO current in this.mGeneralDungeonList)
		{
			if (current.cur_star > 0)
			{
				starCount += current.cur_star;
			}
		}
		return starCount;
	}

	/// <summary>
	/// Raises the used elite count only while it is below the limit. Nothing happens, including the
	/// notification, if elite data was never loaded.
	/// </summary>
	public void UpdateEliteFightSuccess()
	{
		if (this.mEliteCount != null)
		{
			if (this.mEliteCount[0] < this.mEliteCount[1])
			{
				this.mEliteCount[0]++;
			}
			base.NotifyAnObserver("EliteDungeonFightSuccess", null);
		}
	}

	public void UpdateEliteFightFailed()
	{
	}

	/// <summary>
	/// "GetBoxReward" sets the slot to 2 and "CanGetBoxReward" sets it to 1; any other string
	/// leaves it unchanged. The slot is then copied to the matching list entry, and observers are
	/// notified in every case.
	/// </summary>
	public void UpdateBoxRewardData(int boxId, string type)
	{
		if (type == "GetBoxReward")
		{
			this.mCurDungeonVO.change[boxId] = 2;
		}
		else if (type == "CanGetBoxReward")
		{
			this.mCurDungeonVO.change[boxId] = 1;
		}
		for (int i = 0; i < this.mGeneralDungeonList.Count; i++)
		{
			if (((FubenDungeonListVO)this.mGeneralDungeonList[i]).dungeon_id == this.mCurDungeonVO.dungeon_id)
			{
				((FubenDungeonListVO)this.mGeneralDungeonList[i]).change[boxId] = this.mCurDungeonVO.change[boxId];
				break;
			}
		}
		base.NotifyAnObserver("GeneralDungeonGetBoxRewardSuccess", null);
	}

	/// <summary>
	/// Spends at most 10 remaining attempts and sets a cooldown of 60 seconds per attempt spent.
	/// Example: fight_times 30 and fight 25 give 300 seconds and fight 30; fight 5 gives 600
	/// seconds and fight 15. A node already at fight_times changes nothing.
	/// </summary>
	public void UpdateMopUpSuccess(int npcId, int degree)
	{
		XmlStronghold xmlStronghold = XmlModel.Get<XmlStronghold>(npcId);
		foreach (DungeonNpcArmyInfoVO current in this.mCurDungeonVO.npc_info)
		{
			if (current.npc_id == npcId)
			{
				if (current.fight < xmlStronghold.fight_times)
				{
					if (xmlStronghold.fight_times - current.fight < 10)
					{
						this.mDungeonSweepNPCTime = (xmlStronghold.fight_times - current.fight) * 60;
						current.fight += xmlStronghold.fight_times - current.fight;
					}
					else
					{
						this.mDungeonSweepNPCTime = 600;
						current.fight += 10;
					}
					this.StartMopUpTimer();
				}
				break;
			}
		}
		for (int i = 0; i < this.mGeneralDungeonList.Count; i++)
		{
			// The edited npc_info is also assigned to the matching list entry, so lookups through
			// mGeneralDungeonList see the new counts.
			if (((FubenDungeonListVO)this.mGeneralDungeonList[i]).dungeon_id == this.mCurDungeonVO.dungeon_id)
			{
				((FubenDungeonListVO)this.mGeneralDungeonList[i]).npc_info = this.mCurDungeonVO.npc_info;
				break;
			}
		}
	}

	/// <summary>
	/// Linear search by dungeon_id; returns null when no entry matches.
	/// </summary>
	public FubenDungeonListVO GetDungeonData(int id)
	{
		for (int i = 0; i < this.mGeneralDungeonList.Count; i++)
		{
			FubenDungeonListVO fubenDungeonListVO = this.mGeneralDungeonList[i] as FubenDungeonListVO;
			if (fubenDungeonListVO.dungeon_id == id)
			{
				return fubenDungeonListVO;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns true when the node is not yet beaten or the requested degree is above the cleared
	/// one. Returns false when no dungeon is entered or the node is not in it.
	/// </summary>
	public bool IsFirstFightTheNode(int nodeId, int degree)
	{
		if (this.mCurDungeonVO != null)
		{
			foreach (DungeonNpcArmyInfoVO current in this.mCurDungeonVO.npc_info)
			{
				if (current.npc_id == nodeId)
				{
					return current.is_beat == 0 || current.degree < degree;
				}
			}
		}
		return false;
	}

	public void StartMopUpTimer()
	{
		// Each call replaces the repeating one-second handler, so one countdown runs however often
		// it is called.
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.StartMopUpTimerHandler));
		UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(this.StartMopUpTimerHandler), 1f, -1);
	}

	/// <summary>
	/// Called once per second. When the countdown reaches 0, it removes itself through
	/// StopMopUpTimer.
	/// </summary>
	private void StartMopUpTimerHandler()
	{
		if (this.mDungeonSweepNPCTime > 0)
		{
			this.mDungeonSweepNPCTime--;
		}
		else
		{
			this.StopMopUpTimer();
		}
	}

	/// <summary>
	/// Zeroes the countdown as well, so callers reading mDungeonSweepNPCTime see that no cooldown
	/// remains.
	/// </summary>
	public void StopMopUpTimer()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.StartMopUpTimerHandler));
		this.mDungeonSweepNPCTime = 0;
	}

	/// <summary>
	/// Parses "bid,id,num" and sets ctype from bid. Example: "7,30,1" gives ctype "hero". A bid
	/// outside 1–8 and 12 leaves ctype unset. Bad or short input makes the parse throw, as in
	/// OpenDungeonBoxReward.
	/// </summary>
	public ResourceValue GetResourceValue(string strReward)
	{
		string[] fields = strReward.Split(new char[]
		{
			','
		});
		ResourceValue resourceValue = new ResourceValue();
		resourceValue.bid = int.Parse(fields[0]);
		resourceValue.id = int.Parse(fields[1]);
		resourceValue.num = int.Parse(fields[2]);
		switch (resourceValue.bid)
		{
		case 1:
			resourceValue.ctype = "item";
			break;
		case 2:
			resourceValue.ctype = "item_freagment";
			break;
		case 3:
			resourceValue.ctype = "treasure";
			break;
		case 4:
			resourceValue.ctype = "treasure_freagment";
			break;
		case 5:
			resourceValue.ctype = "dress";
			break;
		case 6:
			resourceValue.ctype = "item_consume";
			break;
		case 7:
			resourceValue.ctype = "hero";
			break;
		case 8:
			resourceValue.ctype = "hero_fragment";
			break;
		case 12:
			resourceValue.ctype = "genuine_energy";
			break;
		}
		return resourceValue;
	}

	/// <summary>
	/// True only when every node has is_beat exactly 1. An empty array gives 0 == 0, so it counts
	/// as passed.
	/// </summary>
	public bool isNormalDungeonPass(DungeonNpcArmyInfoVO[] normalDungeonNpcData)
	{
		int nodeCount = normalDungeonNpcData.Length;
		int beatCount = 0;
		for (int i = 0; i < normalDungeonNpcData.Length; i++)
		{
			DungeonNpcArmyInfoVO dungeonNpcArmyInfoVO = normalDungeonNpcData[i];
			if (dungeonNpcArmyInfoVO.is_beat == 1)
			{
				beatCount++;
			}
		}
		return nodeCount == beatCount;
	}
}
