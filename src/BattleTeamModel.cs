/*
 * Receives team-battle results on protocol 9/38 and turns them into per-lane queues for
 * BattleTeamController. StartDragonBattle stores the scene and sends the request. BattleCallback
 * parses a successful response and shows the "BattleTeam" module, whose controller then dequeues
 * cards, users and courses from the front. Users and armies are split into owner and enemy sides,
 * depending on whether the local user is in the attacker list. Clear drops the parsed data but
 * leaves mSceneValue as it is.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Event type strings passed to UIItemRenderer.eventHandler; the finish screen sends FINISH_REPORT
/// and FINISH_CONFIRM, and the controller compares against them.
/// </summary>
public class BattleTeamEventType {
	public const string BATTLE_START = "BattleStart";
	public const string BATTLE_FINISH = "BattleFinish";
	public const string BATTLE_ERROR = "BattleError";
	
	public const string CHECK_REPORT = "CheckReport";			// 查看战报
	public const string FINISH_REPORT = "FinishReport";			// 完成战斗 -> 查看战报
	public const string FINISH_CONFIRM = "FinishConfirm";		// 完成战斗 -> 确定
}

public class BattleTeamModel : Model {
	private List<BattleTeamUserValue> mOwnerUsers;
	private List<BattleTeamUserValue> mEnemyUsers;
	private List<List<BattleCardValue>> mOwnerCards;
	private List<List<BattleCardValue>> mEnemyCards;
	private List<List<BattleTeamChannelValue>> mChannels;
	private List<List<BattleCourseValue>> mCourses;
	private List<BattleTeamRoundValue> mRounds;
	private List<ResourceValue> mRewards;
	private BattleCourseValue[] mBackupCourse;
	private BattleTeamRewardValue mRewardValue;
	private BattleSceneValue mSceneValue;
	private bool mIsAttacker;
	
	private SocketManager mSocketManager;
	
	/// <summary>
	/// Registers the payload type for 9/38 before the callback, so response["data"] arrives as a
	/// BattleTeamFightValue.
	/// </summary>
	public BattleTeamModel() {
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterProtocol(9, 38, typeof(BattleTeamFightValue));
		mSocketManager.RegisterCallback(9, 38, BattleCallback, true);
	}
	
	/// <summary>
	/// On a failed result nothing is parsed and the module is not shown; the server message is
	/// shown only when status is 0.
	/// </summary>
	private void BattleCallback(ASObject response, ASObject request) {
		BattleTeamFightValue value = response["data"] as BattleTeamFightValue;
		if (!ActionResult.Check(value.actionResult)) {
			if (value.actionResult.status == 0) {
				LabelAlert.Show(value.actionResult.msg);
			}
			return;
		}
		
		ParseBattleData(value);
		ModuleManager.Show("BattleTeam");
	}

	/// <summary>
	/// The local user is the attacker when their id, as a string, matches any attacker userid.
	/// Otherwise they are the defender, and every owner/enemy choice below is swapped.
	/// </summary>
	private void ParseBattleData(BattleTeamFightValue data) {
		UserValue user = GlobalModel.GetUser();
		mIsAttacker = false;
		for (int i = 0; i < data.teamInfo.akinfo.Length; i++) {
			if (data.teamInfo.akinfo[i].userid == user.id.ToString()) {
				mIsAttacker = true;
				break;
			}
		}
		
		mRewards = new List<ResourceValue>();
		mRewards.AddRange(data.rewardinfo);
		mRewardValue = new BattleTeamRewardValue();
		// mRewards keeps every reward, including the dragon trophy that GetDragon looks for, while
		// mRewardValue drops that trophy in AddReward.
		mRewardValue.AddReward(data.rewardinfo);
		
		// 我是进攻方还是防守方, 把数据放到对应容器中
		if (mIsAttacker) {
			mOwnerUsers = new List<BattleTeamUserValue>(data.teamInfo.akinfo);
			mEnemyUsers = new List<BattleTeamUserValue>(data.teamInfo.dfinfo);
			// win 1 means the attacker side won and win 2 the defender side; for example, win 2
			// gives Defeat here but Victory in the else branch.
			mRewardValue.result = (data.win == 1) ? BattleResult.Victory : BattleResult.Defeat;
		} else {
			mOwnerUsers = new List<BattleTeamUserValue>(data.teamInfo.dfinfo);
			mEnemyUsers = new List<BattleTeamUserValue>(data.teamInfo.akinfo);
			mRewardValue.result = (data.win == 2) ? BattleResult.Victory : BattleResult.Defeat;
		}
		
		mChannels = new List<List<BattleTeamChannelValue>>();
		mChannels.Add(new List<BattleTeamChannelValue>(data.teamInfo.channelOne));
		mChannels.Add(new List<BattleTeamChannelValue>(data.teamInfo.channelTwo));
		mChannels.Add(new List<BattleTeamChannelValue>(data.teamInfo.channelThree));
		
		mRounds = new List<BattleTeamRoundValue>();
		mRounds.AddRange(data.teamInfo.battleRoundInfo);
		
		// 战斗命令数据
		mBackupCourse = new BattleCourseValue[3];
		mCourses = new List<List<BattleCourseValue>>();
		mOwnerCards = new List<List<BattleCardValue>>();
		mEnemyCards = new List<List<BattleCardValue>>();
		// For each lane, courses and cards from all of its channel entries are appended in order.
		// A missing army adds a null placeholder, which GetCard then returns, so CreateCard
		// creates no card for that side in that lane.
		for (int i = 0; i < mChannels.Count; i++) {
			mCourses.Add(new List<BattleCourseValue>());
			mOwnerCards.Add(new List<BattleCardValue>());
			mEnemyCards.Add(new List<BattleCardValue>());
			for (int j = 0; j < mChannels[i].Count; j++) {
				var battleInfo = mChannels[i][j].battleInfo;
				var ownerCards = mIsAttacker ? battleInfo.akArmy : battleInfo.dfArmy;
				var enemyCards = mIsAttacker ? battleInfo.dfArmy : battleInfo.akArmy;
				if (battleInfo.result != null) {
					mCourses[i].AddRange(battleInfo.result);
				}
				if (ownerCards != null) {
					mOwnerCards[i].AddRange(ownerCards);
				} else {
					mOwnerCards[i].Add(null);
				}
				if (enemyCards != null) {
					mEnemyCards[i].AddRange(enemyCards);
				} else {
					mEnemyCards[i].Add(null);
				}
			}
		}
	}
	
	//===== 外部接口 =====
	public BattleTeamRewardValue RewardValue {
		get { return mRewardValue; }
	}
	
	public BattleSceneValue SceneValue {
		get { return mSceneValue; }
	}

	public List<BattleTeamRoundValue> Rounds {
		get { return mRounds; }
	}

	/// <summary>
	/// Returns the first reward with bid 9 and an id from 99913 to 99919, or null; the controller
	/// shows it in the dragon panel.
	/// </summary>
	public ResourceValue GetDragon() {
		for (int i = 0; i < mRewards.Count; i++) {
			if (mRewards[i].bid != 9) { continue; }
			if (mRewards[i].id >= 99913 && mRewards[i].id <= 99919) {
				return mRewards[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Destructive read: removes and returns the front card of the lane. It returns null when the
	/// side was never parsed or was cleared, when the lane index is out of range, or when the lane
	/// is empty.
	/// </summary>
	public BattleCardValue GetCard(int channel, BattleDirection dir) {
		var listCard = (dir == BattleDirection.Owner) ? mOwnerCards : mEnemyCards;
		if (listCard == null) { return null; }
		if (channel >= listCard.Count) { return null; }
		if (listCard[channel].Count == 0) { return null; }
		BattleCardValue card = listCard[channel][0];
		listCard[channel].RemoveAt(0);
		return card;
	}
	
	/// <summary>
	/// Linear search by userid in the chosen side; it returns null when no user matches.
	/// </summary>
	public BattleTeamUserValue GetUser(string userid, BattleDirection dir) {
		var listUser = (dir == BattleDirection.Owner) ? mOwnerUsers : mEnemyUsers;
		for (int i = 0; i < listUser.Count; i++) {
			if (listUser[i].userid == userid) {
				return listUser[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the index of the first round whose first two userinfo entries are these two users in
	/// either order. For example, userinfo [A, B] matches both (A, B) and (B, A). Rounds with fewer
	/// than two entries are skipped, and 99 means no match.
	/// </summary>
	public int GetBattleOrder(string userid1, string userid2) {
		for (int i = 0; i < mRounds.Count; i++) {
			if (mRounds[i].userinfo.Length < 2) { continue; }
			
			bool guess1 = (mRounds[i].userinfo[0].userid == userid1);
			bool guess2 = (mRounds[i].userinfo[1].userid == userid2);
			bool guess3 = (mRounds[i].userinfo[0].userid == userid2);
			bool guess4 = (mRounds[i].userinfo[1].userid == userid1);
			if ((guess1 && guess2) || (guess3 && guess4)) {
				return i;
			}
		}
		return 99;
	}
	
	/// <summary>
	/// Returns null when both the backup slot and the lane queue are empty; the controller ends the
	/// battle when all three lanes return null.
	/// </summary>
	public BattleCourseValue GetNextCourse(int channel) {
		BattleCourseValue value = null;
		// for safe
		if (channel >= mBackupCourse.Length) { return value; }
		
		// 后备战斗队列优先
		// 因为后备队列中的数据，必然比当前队列数据要早
		if (mBackupCourse[channel] != null) {
			value = mBackupCourse[channel];
			mBackupCourse[channel] = null;
			return value;
		}
		
		// for safe
		if (channel >= mCourses.Count) { return value; }
		if (mCourses[channel].Count == 0) { return value; }
		value = mCourses[channel][0];
		mCourses[channel].RemoveAt(0);
		return value;
	}
	
	/// <summary>
	/// Keeps one course per lane; an earlier parked course in the same lane is replaced.
	/// </summary>
	public void AddBackupCourse(int channel, BattleCourseValue value) {
		if (channel >= mBackupCourse.Length) { return; }
		mBackupCourse[channel] = value;
	}
	
	/// <summary>
	/// The scene is set before the request is sent, so it is already in place when the callback
	/// shows the module and the controller's Start reads SceneValue.
	/// </summary>
	public void StartDragonBattle(ASObject args) {
		mSceneValue = new BattleSceneValue();
		mSceneValue.music = "fight_bg1";
		mSceneValue.name = "shituoling";
		
		// 协议处理
		mSocketManager.PushMessage(9, 38, args);
	}
	
	public void Clear() {
		mOwnerUsers = null;
		mOwnerCards = null;
		mEnemyUsers = null;
		mEnemyCards = null;
		mChannels = null;
		mCourses = null;
		mRounds = null;
		mRewards = null;
		mBackupCourse = null;
		mRewardValue = null;
	}
}
