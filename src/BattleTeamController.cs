/*
 * Plays back a team battle result held by BattleTeamModel as animated hero cards in three lanes.
 * Start builds up to three cards per side from the model. When the fade-in tween finishes, the
 * cards slide into place and OnMoveFinish schedules the first round. Each round, ExecuteNextCourse
 * takes one course per lane, moves at most the earliest cross-lane card, runs ExecuteCourse on
 * every lane after that move, and schedules itself again. When all three lanes are empty,
 * CreateReward shows the result screens, whose buttons lead to OnFinishBattle. mAllCards links
 * course data to cards through "userid-heroid" keys, and a card's key is removed when it dies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleTeamController : UIScriptBehaviour {
	//===== 变量定义 - 对象 =====
	private Transform mCardSurface;
	private Transform mEffectSurface;
	private BattleSceneShaker mShaker;
	private UILabel mRound;
	/// <summary>
	/// Indexed by lane 0 to 2; a slot stays null when the model had no card or no user for that
	/// lane, and OnStartBattle skips null slots.
	/// </summary>
	private UIBattleTeamHeroRender[] mOwnerCards;
	private UIBattleTeamHeroRender[] mEnemyCards;
	/// <summary>
	/// Key is userid + "-" + hero_id, the same format GetCard and RemoveCard build; a card whose
	/// hero dies is removed, so lookups for it later return null.
	/// </summary>
	private Dictionary<string, UIBattleTeamHeroRender> mAllCards;

	//===== 变量定义 - 数据 =====
	private int mRoundNumber;
	/// <summary>
	/// Shared with the reward and report screens; CloseBattle clears it, so every read of model
	/// data must happen before that call.
	/// </summary>
	private BattleTeamModel mModel;
	
	/// <summary>
	/// CreateListCard must run after mModel is set, because each CreateCard dequeues cards from the
	/// model and does not put them back.
	/// </summary>
	protected override void Start() {
		// init - neccessary
		mCardSurface = transform.Find("Battleground/CardSurface");
		mEffectSurface = transform.Find("EffectSurface");
		mRound = UnityHelper.GetLabel(transform, "Foreground/Top/Round");
		mShaker = UnityHelper.Get<BattleSceneShaker>(transform, "Battleground");
		mOwnerCards = new UIBattleTeamHeroRender[3];
		mEnemyCards = new UIBattleTeamHeroRender[3];
		mModel = ModelManager.GetModel<BattleTeamModel>();
		mAllCards = new Dictionary<string, UIBattleTeamHeroRender>();
		
		// init - model data
		string path = "Battleground/Background";
		var sceneController = UnityHelper.Get<BattleTeamSceneController>(transform, path);
		sceneController.Data = mModel.SceneValue;
		CreateListCard(BattleDirection.Owner);
		CreateListCard(BattleDirection.Enemy);
		
		// start battle
		TweenAlpha tween = GetComponent<TweenAlpha>();
		// The final true registers the handler as one-shot, so the start sequence runs once even
		// if the tween plays again.
		EventDelegate.Add(tween.onFinished, OnStartBattle, true);
		
		base.Start();
	}
	
	/// <summary>
	/// Asks for lanes 0, 1 and 2 in turn; each call takes the front card of that lane for the given
	/// side.
	/// </summary>
	private void CreateListCard(BattleDirection dir) {
		CreateCard(dir, 0);
		CreateCard(dir, 1);
		CreateCard(dir, 2);
	}
	
	/// <summary>
	/// Returns without creating anything when the lane has no card or the card's user is not in
	/// that side's user list.
	/// </summary>
	private void CreateCard(BattleDirection dir, int channel) {
		// 获取卡片与用户数据资源
		BattleCardValue cardRes = mModel.GetCard(channel, dir);
		if (cardRes == null) { return; }
		
		BattleTeamUserValue userRes = mModel.GetUser(cardRes.userid, dir);
		if (userRes == null) { return; }
		
		// 创建实体, 挂载脚本
		GameObject prefab = AssetManager.LoadAtModule("BattleTeamHeroRender", "BattleTeam");
		GameObject entity = (GameObject)Instantiate(prefab);
		entity.transform.parent = mCardSurface;
		entity.transform.localScale = Vector3.one;
		
		Vector3 pos = new Vector3();
		// Lane 0 gives x -180, lane 1 gives 0, lane 2 gives 180. With RealHeight 960, y is 480 -
		// 148 = 332, so enemy cards start at the top and owner cards, after the negation below,
		// start at -332.
		pos.x = -180 + (channel % 3) * 180;
		pos.y = Config.RealHeight / 2f - 148f;
		
		UIBattleTeamHeroRender card = entity.GetComponent<UIBattleTeamHeroRender>();
		card.Nickname = userRes.nickName;
		card.Direction = dir;
		card.Channel = channel;
		card.Data = cardRes;
		
		// 设定卡片出生位置
		if (dir == BattleDirection.Owner) {
			pos.y = -pos.y;
			card.transform.localPosition = pos;
			mOwnerCards[channel] = card;
		} else {
			card.transform.localPosition = pos;
			mEnemyCards[channel] = card;
		}
		
		// 加入字典
		string key = cardRes.userid + "-" + cardRes.hero_id;
		mAllCards[key] = card;
	}
	
	// @type: 数字类型, +, -
	private void CreateNumber(Vector3 pos, int num, char type, bool isCritical) {
		// 获取数字纹理编号
		string strNum = string.Empty;
		string strType = "red_";
		// The sign comes only from type and the digits from the absolute value; for example, num
		// -25 with type '+' gives "+25" and the "gre_" prefix.
		string strValue = Mathf.Abs(num).ToString();
		strNum = type + strValue;
		strType = (type == '+') ? "gre_" : "red_";
		
		// 创建预制实体
		GameObject prefab = AssetManager.LoadAtModule("BattleNumberRenderer", "Battle");
		GameObject entity = (GameObject)Instantiate(prefab);
		entity.transform.parent = mEffectSurface;
		entity.transform.localScale = Vector3.one;
		entity.transform.localPosition = pos;
		entity.name = "DamageNumber";
		
		UIBattleNumberRenderer render = entity.GetComponent<UIBattleNumberRenderer>();
		render.SetPrefix(strType);
		render.SetNumber(strNum);
		render.StartTween(1.0f);
	}
	
	/// <summary>
	/// Always builds the normal finish screen with OnFinishBattle as its handler. Only on Victory
	/// does it add the dragon panel, which receives GetDragon and may get null, in which case that
	/// panel shows its empty state.
	/// </summary>
	private void CreateReward() {
		// 战斗结果 - 普通奖励界面
		GameObject prefab = AssetManager.LoadAtModule("BattleTeamNormalFinish", "BattleTeam");
		GameObject entity = (GameObject)Instantiate(prefab);
		entity.transform.parent = transform;
		entity.transform.localScale = Vector3.one;
		entity.transform.localPosition = Vector3.zero;
		
		BattleTeamRewardValue res = mModel.RewardValue;
		UIItemRenderer render = entity.GetComponent<UIItemRenderer>();
		render.eventHandler = OnFinishBattle;
		render.Data = res;
		
		// 战斗结果 - 真龙奖励界面
		if (res.result == BattleResult.Victory) {
			prefab = AssetManager.LoadAtModule("BattleTeamDragonReward", "BattleTeam");
			entity = (GameObject)Instantiate(prefab);
			entity.transform.parent = transform;
			entity.transform.localScale = Vector3.one;
			entity.transform.localPosition = Vector3.zero;
			
			var controller = entity.GetComponent<UIScriptBehaviour>();
			controller.Data = mModel.GetDragon();
		}
	}
	
	/// <summary>
	/// Returns null when the effect prefab is not found. The prefab's local scale is saved before
	/// parenting and set again afterwards, because Unity keeps the world scale when a transform's
	/// parent changes.
	/// </summary>
	private UIMovableSpriteAnimation CreateAnimation(string id) {
		string path = AssetURI.GetEffectPath(id);
		GameObject prefab = AssetManager.Load(path);
		if (prefab != null) {
			GameObject entity = (GameObject)Instantiate(prefab);
			Vector3 scale = entity.transform.localScale;
			entity.transform.parent = mEffectSurface;
			entity.transform.localScale = scale;

			UIMovableSpriteAnimation animation = entity.GetComponent<UIMovableSpriteAnimation>();
			animation.RebuildSpriteList();
			animation.framerate = 12;
			return animation;
		}
		return null;
	}
	
	/// <summary>
	/// Logs the key and returns null for a card that died or was never created; callers in this
	/// class read Channel on the result without checking for null.
	/// </summary>
	private UIBattleTeamHeroRender GetCard(string userid, int heroid) {
		string key = userid + "-" + heroid;
		if (mAllCards.ContainsKey(key)) {
			return mAllCards[key];
		}
		Logger.Log("获取卡牌: " + key + " 失败!!");
		return null;
	}
	
	/// <summary>
	/// Only drops the lookup entry; the card object stays in the scene and is animated away by
	/// MoveToDead.
	/// </summary>
	private void RemoveCard(string userid, int heroid) {
		string key = userid + "-" + heroid;
		if (mAllCards.ContainsKey(key)) {
			mAllCards.Remove(key);
		}
	}
	
	/// <summary>
	/// Clearing the model sets its lists to null, so no scheduled round should read course data
	/// after this.
	/// </summary>
	private void CloseBattle() {
		mModel.Clear();
		ModuleManager.Hide(gameObject, true);
		AudioManager.GetInstance().StopSound();
	}
	
	/// <summary>
	/// Returns 99 as "nothing to move", the same value GetBattleOrder uses when no round matches.
	/// When the two fighters sit in different lanes, the card checked is the one not already in
	/// this lane. If it is idle, the result is the index of the round that pairs the two users.
	/// </summary>
	private int CheckOrder(BattleCourseValue course, int channel) {
		if (course == null) { return 99; }
		if (course.killer_update.Length == 0) { return 99; }
		if (course.be_killer_update.Length == 0) { return 99; }
		
		var killer = course.killer_update[0];
		var bekiller = course.be_killer_update[0];
		var killerCard = GetCard(killer.userid, killer.hero_id);
		var bekillerCard = GetCard(bekiller.userid, bekiller.hero_id);
		if (killerCard.Channel != bekillerCard.Channel) {
			var card = (killerCard.Channel != channel) ? killerCard : bekillerCard;
			if (card.Idle) {
				return mModel.GetBattleOrder(killer.userid, bekiller.userid);
			}
		}
		return 99;
	}
	
	// 检测卡片是否需要移动, 并返回卡片的移动时间
	private float CheckDelay(BattleCourseValue course, int channel, bool move) {
		if (course == null) { return 0.0f; }
		if (course.killer_update.Length == 0) { return 0.0f; }
		if (course.be_killer_update.Length == 0) { return 0.0f; }
		
		var killer = course.killer_update[0];
		var bekiller = course.be_killer_update[0];
		var killerCard = GetCard(killer.userid, killer.hero_id);
		var bekillerCard = GetCard(bekiller.userid, bekiller.hero_id);
		
		if (killerCard.Channel != bekillerCard.Channel) {
			var card = (killerCard.Channel != channel) ? killerCard : bekillerCard;
			if (card.Idle && move) {
				card.MoveToChannel(channel);
				// 移动0.3秒
				return 0.3f;
			}
		}
		return 0.0f;
	}
	
	/// <summary>
	/// Each GetNextCourse call consumes a course: the lane's backup slot first, then the front of
	/// its queue.
	/// </summary>
	private void ExecuteNextCourse() {
		BattleCourseValue course0 = mModel.GetNextCourse(0);
		BattleCourseValue course1 = mModel.GetNextCourse(1);
		BattleCourseValue course2 = mModel.GetNextCourse(2);
		if (course0 == null && course1 == null && course2 == null) {
			// 战斗结束
			CreateReward();
			return;
		}
		
		// 回合加1
		mRoundNumber++;
		mRound.text = "回合:   " + mRoundNumber;
		
		// 回合移动
		int order0 = CheckOrder(course0, 0);
		int order1 = CheckOrder(course1, 1);
		int order2 = CheckOrder(course2, 2);
		// Example: orders 99, 2 and 5 give orderMin 2, so only lane 1 may move a card. If every
		// lane returns 99, all three pass true, and any idle cross-lane card may still move.
		int orderMin = Mathf.Min(order0, Mathf.Min(order1, order2));
		float delay0 = CheckDelay(course0, 0, orderMin == order0);
		float delay1 = CheckDelay(course1, 1, orderMin == order1);
		float delay2 = CheckDelay(course2, 2, orderMin == order2);
		
		// 检测移动时间
		float delay = Mathf.Max(delay0, Mathf.Max(delay1, delay2));
		UpdateManager.GetInstance().DelayCall(() => {
			// Any exception from the three lanes, such as a card missing from mAllCards, ends
			// playback here instead of letting the schedule continue.
			try {
				ExecuteCourse(course0, 0);
				ExecuteCourse(course1, 1);
				ExecuteCourse(course2, 2);
			} catch {
				if (Config.IsDebugVersion) {
					Alert.Show("战斗出错, 提前结束战斗...");
				}
				// The already scheduled next round is cancelled, so playback ends at this reward screen.
				foreach (UIDelayCall call in GetComponents<UIDelayCall>()) {
					Destroy(call);
				}
				CreateReward();
			}
			}, delay);
		
		// 沿移动时间 和 战斗逻辑时间（1.0秒）来调度
		UIDelayCall.Begin(gameObject, 1.0f + delay, ExecuteNextCourse);
	}
	
	/// <summary>
	/// Uses only the first entry of each update array. If the other lane's card is busy, the course
	/// is parked in this lane's single backup slot and replayed on the next GetNextCourse call; a
	/// second park in the same lane overwrites the first.
	/// </summary>
	private void ExecuteCourse(BattleCourseValue course, int channel) {
		if (course == null) { return; }
		if (course.killer_update.Length == 0) { return; }
		if (course.be_killer_update.Length == 0) { return; }
		BattleActionValue killer = course.killer_update[0];
		BattleActionValue bekiller = course.be_killer_update[0];
		UIBattleTeamHeroRender killerCard = GetCard(killer.userid, killer.hero_id);
		UIBattleTeamHeroRender bekillerCard = GetCard(bekiller.userid, bekiller.hero_id);
		
		// 不在同一路, 检测空闲
		if (killerCard.Channel != bekillerCard.Channel) {
			UIBattleTeamHeroRender card = (killerCard.Channel != channel) ? killerCard : bekillerCard;
			if (card.Idle) {
				// Claiming the card marks it busy and reassigns its lane, so CheckOrder and
				// CheckDelay stop picking it until a death sets it idle again.
				card.Idle = false;
				card.Channel = channel;
			} else {
				// 不空闲, 添加到后备队列, 等待当前路空闲
				mModel.AddBackupCourse(channel, course);
				return;
			}
		}
		
		// 移动, 转到战斗界面
		killerCard.MoveToCenter(null);
		bekillerCard.MoveToCenter(() => {
			UIMovableSpriteAnimation animation = CreateAnimation("130112");
			Vector3 pos = animation.transform.localPosition;
			pos.x = killerCard.transform.localPosition.x;
			animation.transform.localPosition = pos;
			animation.Play();
			mShaker.Shake(0.3f, BattleSceneShaker.Type.Vertical);
		});
		
		// 移动到中心，等待(delay)，开始逻辑，等待(0.3f)
		UpdateManager.GetInstance().DelayCall(() => {
			// set next hp
			char type = (killer.killNum < 0) ? '+' : '-';
			Vector3 pos = killerCard.GetPosition(mEffectSurface);
			// A negative killNum is shown with '+', which CreateNumber draws green; any other
			// value is shown red with '-'.
			CreateNumber(pos, killer.killNum, type, false);
			killerCard.SetHP(killer.currentHp);
			type = (bekiller.killNum < 0) ? '+' : '-';
			pos = bekillerCard.GetPosition(mEffectSurface);
			CreateNumber(pos, bekiller.killNum, type, false);
			bekillerCard.SetHP(bekiller.currentHp);
			
			// set die
			if (killer.isDie == "Y") {
				RemoveCard(killer.userid, killer.hero_id);
				killerCard.MoveToDead();
				bekillerCard.Idle = true;
			}
			if (bekiller.isDie == "Y") {
				RemoveCard(bekiller.userid, bekiller.hero_id);
				bekillerCard.MoveToDead();
				killerCard.Idle = true;
			}
		}, 0.3f);
		
		// 移动回去，并等待(0.05f)
		UpdateManager.GetInstance().DelayCall(() => {
			// Runs 0.05 s after the damage step; dead cards stay where MoveToDead sends them.
			if (killer.isDie != "Y") { killerCard.MoveToOriginal(); }
			if (bekiller.isDie != "Y") { bekillerCard.MoveToOriginal(); }
		}, 0.35f);
	}
	
	/// <summary>
	/// Slides existing owner cards to y -200 and enemy cards to y 200. Only the last card moved,
	/// which is the enemy card in the highest filled lane when there is one, gets the finish hook.
	/// With no cards at all, the rounds start at once.
	/// </summary>
	private void OnStartBattle() {
		UIBattleTeamHeroRender callback = null;
		for (int i = 0; i < mOwnerCards.Length; i++) {
			if (mOwnerCards[i] != null) {
				Vector3 pos = mOwnerCards[i].transform.localPosition;
				pos.y = -200f;
				mOwnerCards[i].MoveTo(pos);
				callback = mOwnerCards[i];
			}
		}
		for (int i = 0; i < mEnemyCards.Length; i++) {
			if (mEnemyCards[i] != null) {
				Vector3 pos = mEnemyCards[i].transform.localPosition;
				pos.y = 200f;
				mEnemyCards[i].MoveTo(pos);
				callback = mEnemyCards[i];
			}
		}
		if (callback == null) {
			OnMoveFinish();
		} else {
			callback.onMoveFinish = OnMoveFinish;
		}
	}
	
	/// <summary>
	/// The first round starts 0.5 s after the hooked card's move finishes; every later round is
	/// scheduled by ExecuteNextCourse itself.
	/// </summary>
	private void OnMoveFinish() {
		// 调度战斗数据执行：半秒钟调用
		UIDelayCall.Begin(gameObject, 0.5f, ExecuteNextCourse);
	}
	
	/// <summary>
	/// Receives the finish screen's button events; any other event type is ignored.
	/// </summary>
	private void OnFinishBattle(string type, object arg) {
		if (type == BattleTeamEventType.FINISH_CONFIRM) {
			CloseBattle();
		} else if (type == BattleTeamEventType.FINISH_REPORT) {
			// 弹出战报
			GameObject prefab = AssetManager.LoadAtModule("BattleTeamReport", "BattleTeam");
			GameObject entity = (GameObject)Instantiate(prefab);
			PopupManager.AddPopup(entity, true, false);
			
			UIBattleTeamReport report = entity.GetComponent<UIBattleTeamReport>();
			// The round list is read before CloseBattle, because Clear sets the model's round list
			// to null.
			report.Data = new ListCollection(mModel.Rounds);
			
			// 战斗关闭
			CloseBattle();
		}
	}
}
