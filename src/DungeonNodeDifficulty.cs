/*
 * Drives one difficulty panel of a dungeon node from the NodeDifficultyData set through Data.
 * CommitData paints the reward labels, the star, the enabled or disabled sprites, the fight and
 * sweep buttons, and the sweep cooldown. The cooldown starts from the DungeonModel value and
 * counts down locally each second. When it reaches zero, the panel redraws itself. Button clicks
 * either raise events carrying the difficulty id or offer to buy off the cooldown through the
 * model.
 */
using UnityEngine;

/// <summary>
/// 选择副本难度操作界面
/// </summary>

public class DungeonNodeDifficulty : MonoBehaviour {

	public UISprite background;
	public UILabel getStarLabel;
	public UIButton fight;
	public UILabel fightLabel;
	public UIButton mopUpFightButton;
	public UILabel mopUpFightCount;
	public UILabel mopUpTime;
	public UILabel cdTime;
	public UILabel cleanCdGold;
	public UILabel soul;
	public UILabel silverCoin;
	public UISprite titleBackground;
	public UISprite titleStar;

	public TypeEventHandler eventHandler;

	/// <summary>
	/// Filled only through Data; CommitData hides the whole panel while it is null.
	/// </summary>
	NodeDifficultyData mData;

	DungeonModel mModel;

	/// <summary>
	/// Seconds of sweep cooldown left, copied from the model on each CommitData and decremented by
	/// the timer handler; OnMopUpFight reads it to choose between the cost prompt and a sweep.
	/// </summary>
	int mopupTime;

	void Awake() {
		mModel = ModelManager.GetModel<DungeonModel>();
	}

	void Start() {
		EventDelegate.Add(this.fight.onClick, new EventDelegate.Callback(OnFight));
		EventDelegate.Add(this.mopUpFightButton.onClick, new EventDelegate.Callback(OnMopUpFight));
	}
	void OnDestroy() {
		if(fight != null) {
			EventDelegate.Remove(this.fight.onClick, new EventDelegate.Callback(OnFight));
		}
		if(mopUpFightButton != null) {
			EventDelegate.Remove(this.mopUpFightButton.onClick, new EventDelegate.Callback(OnMopUpFight));
		}

		// Unregisters the repeating handler so the UpdateManager stops ticking this component once
		// it is gone.
		UpdateManager.GetInstance().RemoveTimerHandler(StartMopUpTimerHandler);	
	}
	
	public void CommitData(){
		if(mData != null){
			getStarLabel.text = mData.getStarDesc;
			soul.text = mData.soulNum.ToString();
			silverCoin.text = mData.silverNum.ToString();
			titleStar.spriteName = mData.isBeat ? "star" : "star-disable";
			fight.isEnabled = mData.isOpen;
			if(mData.difficultyId == 1){
				background.spriteName = mData.isOpen ? "simpleFightBg":"FightBg-disable";
				titleBackground.spriteName = mData.isOpen ? "simple" : "simple-disable";
			}else if(mData.difficultyId == 2){
				background.spriteName = mData.isOpen ? "normalFightBg":"FightBg-disable";
				titleBackground.spriteName = mData.isOpen ? "normal" : "normal-disable";
			}else{
				background.spriteName = mData.isOpen ? "hardFightBg":"FightBg-disable";
				titleBackground.spriteName = mData.isOpen ? "hard" : "hard-disable";
			}
			// The sweep label is capped at ten: fightCount 15 shows "战10次", fightCount 7 shows
			// "战7次", and 0 or less switches the button to 强攻 and hides sweeping.
			if(mData.fightCount > 10){
				fightLabel.text = "战斗";
				mopUpFightButton.gameObject.SetActive(mData.isBeat ? true : false);
				mopUpFightCount.text = "战10次";
			}else if(mData.fightCount > 0 && mData.fightCount <= 10){
				fightLabel.text = "战斗";
				mopUpFightButton.gameObject.SetActive(mData.isBeat ? true : false);
				mopUpFightCount.text = "战" + mData.fightCount + "次";
			}else{
				fightLabel.text = "强攻";
				mopUpFightButton.gameObject.SetActive(false);
			}
			mopupTime = mModel.mDungeonSweepNPCTime;
			// While a cooldown runs, the count text is blanked; the cooldown row and timer appear
			// only if the sweep button was left active above.
			if(mopupTime > 0){
				mopUpFightCount.text = string.Empty;
				if(mopUpFightButton.gameObject.activeSelf){
					mopUpTime.gameObject.SetActive(true);
					cdTime.text = TimeHelper.GetString(mopupTime);
					// Registers the repeating one-second handler in place of any earlier one, so
					// calling CommitData again while cooling down keeps one countdown.
					StartMopUpTimer();
					// Cooldown price grows by 10 per earlier clean and is capped at 50: clean
					// count 2 gives 30, while 5 would give 60 and shows 50.
					if((mModel.mDungeonSweepNPCCleanCount * 10 + 10) > 50){
						cleanCdGold.text = "50";
					}else{
						cleanCdGold.text = (mModel.mDungeonSweepNPCCleanCount * 10 + 10).ToString();
					}
				}
			}else{
				mopUpTime.gameObject.SetActive(false);
			}
			// Even with data, the panel stays hidden unless isDisplay is set.
			this.gameObject.SetActive(mData.isDisplay ? true : false);
		}else{
			this.gameObject.SetActive(false);
		}
	}

	public void StartMopUpTimer() {
		UpdateManager.GetInstance().RemoveTimerHandler(StartMopUpTimerHandler);
		UpdateManager.GetInstance().AddTimerHandler(StartMopUpTimerHandler, 1.0f, -1);
	}
	/// <summary>
	/// Ticks once per second; at zero it stops the timer, and StopMopUpTimer then redraws.
	/// </summary>
	void StartMopUpTimerHandler() {
		if(mopupTime > 0){
			mopupTime --;
			cdTime.text = TimeHelper.GetString(mopupTime);
		}else{
			StopMopUpTimer();
		}
	}
	/// <summary>
	/// Calling CommitData rereads mDungeonSweepNPCTime, so if the model still holds a positive time
	/// the countdown starts again from that value.
	/// </summary>
	public void StopMopUpTimer() {
		UpdateManager.GetInstance().RemoveTimerHandler(StartMopUpTimerHandler);	
		CommitData();
	}

	/// <summary>
	/// 战斗按钮点击处理
	/// </summary>
	void OnFight()
	{
		if(mData != null){
			eventHandler("Common_Fight", mData.difficultyId);
		}
	}
	/// <summary>
	/// 连战按钮点击处理
	/// </summary>
	void OnMopUpFight()
	{
		if(mData != null){
			// During cooldown, the click asks to pay the same capped price as the label instead of
			// sweeping.
			if(mopupTime>0) {
				int cleanNum;
				if((mModel.mDungeonSweepNPCCleanCount * 10 + 10) > 50){
					cleanNum = 50;
				}else{
					cleanNum = mModel.mDungeonSweepNPCCleanCount * 10 + 10;
				}
				Alert.Show("花费" + cleanNum + "元宝可以清除当前连战冷却时间，确认清除？", string.Empty, 3u, null, this.cleanTopUpCloseHandler);
			}else{
				eventHandler("MopUp", mData.difficultyId);
			}
		}
	}
	/// <summary>
	/// Only a YES answer asks the model to clear the cooldown.
	/// </summary>
	void cleanTopUpCloseHandler(uint detail) {
		if(detail == AlertButton.YES) {
			mModel.DoCleanQuickProc();
		}
	}

	public NodeDifficultyData Data {
		get {return this.mData;}
		set {this.mData = value;}
	}
}
