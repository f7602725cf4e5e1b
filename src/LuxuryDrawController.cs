/*
 * Drives the luxury draw screen. On start it asks LuxuryDrawModel for the activity data.
 * CommitData then rebuilds the prize grid for the selected tab, and the draw button sends a
 * request for that tab's tier. When the model reports the won item, a timer moves a highlight
 * around the grid for three laps of falling speed, stops on the won slot, then pops the reward and
 * updates points and remaining daily draws on the LuxuryDrawVO in Data. Each prize renderer's
 * ResourceValue.tid works as its overlay flag: 1 darkens the slot, 0 leaves it clear.
 */
using UnityEngine;
using System.Collections.Generic;

public class LuxuryDrawController : UIScriptBehaviour {

	private UIGrid mGrid;
	/// <summary>
	/// Prize renderers for the current tab, in grid order; their count N sets the lap length and
	/// the step mirroring in the animation.
	/// </summary>
	private List<LuxuryDrawItemRenderer> mGame;

	private UIToggle mTabFir;
	private UIToggle mTabTwo;
	private UIToggle mTabThree;

	private UIButton mBtnDraw;
	private UILabel mLblTime;
	private UILabel mLblPlay;
	private UISprite mIcon;
	private UILabel mLblPrice;
	private UISprite mProgressBg;
	private UISprite mProgress;
	private UIButton mBtnReward;

	private Transform mBox;
	private LuxuryDrawRewardController mLuxuryDrawReward;

	private UILabel mLblPoint;
	private UILabel mLblProgressNum;

	private LuxuryDrawModel mLuxuryDrawModel;

	/// <summary>
	/// Draw tier chosen by the tabs (1, 2 or 3). It stays 0 until a tab turns on, and it is matched
	/// against each item's type and sent as ltype.
	/// </summary>
	private int mType;
	/// <summary>
	/// Ticks left in the current lap, counting down from mGame.Count to 0.
	/// </summary>
	private int mTime;
	/// <summary>
	/// Laps left: set to 3 by a draw result and lowered at each lap end; the lap run with value 1
	/// is the one that stops on the prize.
	/// </summary>
	private int mPlayNum;
	/// <summary>
	/// Position in the highlight's travel order where the last lap stops; this is not the raw grid
	/// index.
	/// </summary>
	private int mAwardIndex;
	/// <summary>
	/// Holds only the won item, so RewardPopup can show it after the animation.
	/// </summary>
	private List<ResourceValue> mReward;

	protected override void Start () 
	{
		mLuxuryDrawModel = ModelManager.GetModel<LuxuryDrawModel>();
		mLuxuryDrawModel.DoLuxuryDrawOpenRequest();
		mLuxuryDrawModel.AddObserver(LuxuryDrawModel.LUXURY_DRAW_OPEN_RESULT, OnLuxuryDrawOpenResult);
		mLuxuryDrawModel.AddObserver(LuxuryDrawModel.LUXURY_DRAW_AWARD_RESULT, OnLuxuryDrawAwardResult);

		Transform title = UnityHelper.Get<Transform> (this.transform, "Canvas/Tittle");
		// Space left for the title after fixed bars of 156, 120 and 50; e.g. RealHeight 960 gives
		// 634, which is under 700, so the title is hidden.
		float delta = Config.RealHeight - 156 - 120 - 50;
		if (delta < 700) {
			title.gameObject.SetActive (false);
		} else {
			title.gameObject.SetActive (true);
		}

		Transform canvas = UnityHelper.Get<Transform> (base.transform, "Canvas");
		// Moves the canvas down by half the real screen height; the box below gets the same
		// offset.
		canvas.localPosition = new Vector3 (0, -Config.RealHeight / 2);
		mGame = new List<LuxuryDrawItemRenderer> ();
		mGrid = UnityHelper.Get<UIGrid> (this.transform, "Canvas/Bg/Grid");
		mTabFir = UnityHelper.Get<UIToggle> (this.transform, "Canvas/Tab/TabFir");
		EventDelegate.Add (mTabFir.onChange, OnChangeFir);
		mTabTwo = UnityHelper.Get<UIToggle> (this.transform, "Canvas/Tab/TabTwo");
		EventDelegate.Add (mTabTwo.onChange, OnChangeTwo);
		mTabThree = UnityHelper.Get<UIToggle> (this.transform, "Canvas/Tab/TabThree");
		EventDelegate.Add (mTabThree.onChange, OnChangeThree);	

		mBtnDraw = UnityHelper.GetButton (this.transform, "Canvas/Bg/BtnDraw");
		EventDelegate.Add (mBtnDraw.onClick, OnClickDraw);
		mReward = new List<ResourceValue> ();
		mLblTime = UnityHelper.GetLabel (this.transform, "Canvas/LabelDesc");
		mLblPlay = UnityHelper.GetLabel (this.transform, "Canvas/Bottom/Sprite/Label");
		UILabel lblTitle = UnityHelper.GetLabel (this.transform, "Canvas/Tittle/Label");
		lblTitle.text = "豪华抽奖";
		lblTitle.MakePixelPerfect();


		mIcon = UnityHelper.GetSprite(mBtnDraw.transform, "Sprite/Icon");
		mLblPrice = UnityHelper.GetLabel(mIcon.transform, "Label");

		mProgressBg = UnityHelper.GetSprite(transform, "Canvas/Bottom/ProgressBg");
		mProgress = UnityHelper.GetSprite(mProgressBg.transform, "Progress");

		// The box is shown while the animation runs and hidden again in OnCreateAward; it starts
		// hidden.
		mBox = UnityHelper.Get<Transform> (this.transform, "Box");
		mBox.localPosition = new Vector3 (0,-Config.RealHeight/2);
		mBox.gameObject.SetActive (false);
		mBtnReward = UnityHelper.GetButton (this.transform, "Canvas/Bottom/BtnReward");
		EventDelegate.Add (mBtnReward.onClick, OnClickReward);
		UILabel lblBtnReward = mBtnReward.GetComponentInChildren<UILabel>();
		lblBtnReward.text = "最终大礼";
		lblBtnReward.MakePixelPerfect();
		mLuxuryDrawReward = UnityHelper.Get<LuxuryDrawRewardController>(transform, "LuxuryDrawReward");
		mLuxuryDrawReward.gameObject.SetActive(false);

		mLblPoint = UnityHelper.GetLabel(mBtnDraw.transform, "Sprite/Label");

		mLblProgressNum = UnityHelper.GetLabel(mProgressBg.transform, "Label");
		base.Start ();
	}

	void OnDestroy()
	{
		if (mLuxuryDrawModel != null) {
			mLuxuryDrawModel.RemoveObserver (LuxuryDrawModel.LUXURY_DRAW_OPEN_RESULT, OnLuxuryDrawOpenResult);
			mLuxuryDrawModel.RemoveObserver (LuxuryDrawModel.LUXURY_DRAW_AWARD_RESULT, OnLuxuryDrawAwardResult);
			mLuxuryDrawModel = null;
		}
		// Stops a running draw animation so OnPlay no longer ticks after the screen is gone.
		UpdateManager.GetInstance().RemoveTimerHandler(OnPlay);
	}

	// 打开豪华抽奖UI
	void OnClickReward()
	{
		mLuxuryDrawReward.gameObject.SetActive (true);
		// Passes this screen's current data to the panel and makes it redraw at once.
		mLuxuryDrawReward.Data = this.Data;
		mLuxuryDrawReward.InvalidNow ();
	}

	// 收到请求豪华抽奖
	void OnLuxuryDrawAwardResult(object data)
	{
		// Sets up a full lap of N ticks and three laps in total.
		mTime = mGame.Count;
		mPlayNum = 3;
		mReward.Clear ();
		// The server's won item; its id is matched against the grid items below.
		ResourceValue resourceValue = (ResourceValue)data;
		mReward.Add (resourceValue);
		// Darkens every slot (tid 1) while looking for the grid index of the won item.
		for (int i=0; i<mGame.Count; i++) {
			ResourceValue itemResourceValue = (ResourceValue)mGame [i].Data;
			itemResourceValue.tid = 1;
			mGame[i].Data = itemResourceValue;
			if (itemResourceValue.id == resourceValue .id) {
				mAwardIndex = i;
			}
		}
		// Turns the grid index into a travel position with the same mirroring OnPlay uses; with N
		// = 8, grid index 5 becomes 8 - 5 + 3 = 6.
		if (mAwardIndex >= 4) {
			mAwardIndex = mGame.Count - mAwardIndex + 3;
		}
		// Starts the fast first lap at 0.04 s per step; OnPlay reschedules itself at slower
		// intervals for the later laps.
		UpdateManager.GetInstance().AddTimerHandler(OnPlay, 0.04f, -1);
	}
	// 豪华抽奖动画
	void OnPlay()
	{
		mBox.gameObject.SetActive (true);
		mTime--;
		// Darkens all slots so that only the current step ends up lit.
		for (int i=0; i<mGame.Count; i++) {
			ResourceValue itemResourceValue = (ResourceValue)mGame [i].Data;
			itemResourceValue.tid = 1;
			mGame[i].Data = itemResourceValue;
		}
		// The step runs from 0 to N-1 as mTime falls from N-1 to 0. Steps of 4 and above are
		// mirrored, so with N = 8 the slots are visited in the order 0,1,2,3,7,6,5,4.
		int index = mGame.Count - mTime -1;
		if (index >= 4) {
			index = mGame.Count - index+3;
		}
		// 第三次转圈
		if (mPlayNum == 1) {
			// In the last lap the timer is dropped on every tick and added again at 0.25 s while
			// the prize is still ahead. After its first 0.2 s step, the lap therefore slows down.
			UpdateManager.GetInstance().RemoveTimerHandler(OnPlay);
			// 转到指定index为止
			if (mAwardIndex > mGame.Count - mTime -1) {
				UpdateManager.GetInstance().AddTimerHandler(OnPlay, 0.25f, -1);
			} else {
				// 弹出奖励
				ResourceValue awardValue = (ResourceValue)mGame [index].Data;
				awardValue.tid = 0;
				mGame[index].Data = awardValue;

				UIDelayCall.Begin(gameObject, 0.6f, OnCreateAward);
			}
		}
		// 高亮
		ResourceValue highlightValue = (ResourceValue)mGame [index].Data;
		highlightValue.tid = 0;
		mGame[index].Data = highlightValue;

		// 这一转完了
		if (mTime <= 0) {
			mPlayNum--;

			UpdateManager.GetInstance().RemoveTimerHandler(OnPlay);
			if (mPlayNum == 2) {
				mTime = mGame.Count;
				UpdateManager.GetInstance().AddTimerHandler(OnPlay, 0.06f, -1);
			}
			if (mPlayNum == 1) {
				mTime = mGame.Count;
				UpdateManager.GetInstance().AddTimerHandler(OnPlay, 0.2f, -1);
			}
		}
	}

	// 弹出奖励
	void OnCreateAward()
	{
		// Hides the animation box and shows the won item.
		mBox.gameObject.SetActive (false);
		RewardPopup.Show (mReward, null, string.Empty);

		//弹出积分Tip
		LuxuryDrawVO luxuryDrawVO = (LuxuryDrawVO)this.Data;
		int point = 0;
		// Points per draw for the current tier; if several items share mType, the last one wins.
		for (int i=0; i<luxuryDrawVO.item.Count; i++) {
			if (luxuryDrawVO.item[i].type == mType){
				point = luxuryDrawVO.item[i].point;
			}
		}
		mProgress.gameObject.SetActive(true);
		// Adds the points locally instead of reloading the data from the server.
		luxuryDrawVO.scoreCur = luxuryDrawVO.scoreCur + point;
		// The width follows scoreCur/scoreMax in integer maths, minus 6 px, capped at the full
		// inner width. E.g. with a background of 400 and a score of 50/200, 400*50/200 - 6 = 94;
		// any score at or above the max gives 394.
		mProgress.width = System.Math.Min(mProgressBg.width - 6, mProgressBg.width * luxuryDrawVO.scoreCur / luxuryDrawVO.scoreMax - 6);
		mLblProgressNum.text = "当前积分" + luxuryDrawVO.scoreCur + "/" + luxuryDrawVO.scoreMax;
		mLblProgressNum.MakePixelPerfect();

		// Counts this draw against the tier's daily limit and shows what is left, max minus used.
		if (mType == 1) {
			luxuryDrawVO.levelFirCur ++;
			mLblPlay.text = "今日次数：" + (luxuryDrawVO.levelFirMax - luxuryDrawVO.levelFirCur).ToString();
		}
		if (mType == 2) {
			luxuryDrawVO.levelTwoCur ++;
			mLblPlay.text = "今日次数：" + (luxuryDrawVO.levelTwoMax - luxuryDrawVO.levelTwoCur).ToString();
		}
		if (mType == 3) {
			luxuryDrawVO.levelThreeCur ++;
			mLblPlay.text = "今日次数：" + (luxuryDrawVO.levelThreeMax - luxuryDrawVO.levelThreeCur).ToString();
		}
		mLblPlay.MakePixelPerfect();
		// 取消item间的叠加
		for (int i=0; i<mGame.Count; i++) {
			ResourceValue itemResourceValue = (ResourceValue)mGame [i].Data;
			itemResourceValue.tid = 0;
			mGame[i].Data = itemResourceValue;
		}
	}
	// 请求豪华抽奖
	void OnClickDraw()
	{
		// The tier reaches the server only through ltype; while mType is still 0, the request
		// carries 0.
		ASObject send = new ASObject ();
		send ["ltype"] = mType;
		mLuxuryDrawModel.DoLuxuryDrawAwardRequest (send);
	}
	// 收到打开豪华抽奖
	void OnLuxuryDrawOpenResult(object data)
	{
		// Also reached after claiming the final gift, because the model's gift callback sends a
		// new open request.
		Data = data;
		InvalidNow ();
	}

	void OnChangeFir ()
	{
		// onChange fires for a toggle turning off as well as on; only the one turning on sets the
		// tier and redraws, so each switch redraws once.
		if (mTabFir.value) {
			mType = 1;
			InvalidNow();
		}
	}

	void OnChangeTwo ()
	{
		if (mTabTwo.value) {
			mType = 2;
			InvalidNow();
		}
	}

	void OnChangeThree ()
	{
		if (mTabThree.value) {
			mType = 3;
			InvalidNow();
		}
	}
	protected override void CommitData ()
	{
		base.CommitData ();
		if (Data != null) {
			LuxuryDrawVO luxuryDrawVO = (LuxuryDrawVO)Data;
			// Destroys the old renderers first, since every redraw creates a new set.
			for (int i=0; i<mGame.Count; ++i) {
				Destroy(mGame[i].gameObject);
			}
			mGame.Clear ();

			for (int i=0; i<luxuryDrawVO.item.Count; i++) {
				// Only items of the selected tier fill the cost button and the grid; while mType
				// matches no item's type, the grid stays empty.
				if (luxuryDrawVO.item[i].type == mType){
					ResourceValue resourceValue = luxuryDrawVO.item[i].consume;
					mIcon.spriteName = XmlModel.Get<XmlResourceBaseCell>(resourceValue.id).head_icon;
					mIcon.MakePixelPerfect();
					// MakePixelPerfect sizes the icon from its sprite, then the icon is forced to
					// 30x30.
					mIcon.width = 30;
					mIcon.height = 30;
					mLblPrice.text = resourceValue.num.ToString();
					mLblPrice.MakePixelPerfect();
					mLblPoint.text = "[00ff00]获得" + luxuryDrawVO.item[i].point + "积分";
					mLblPoint.MakePixelPerfect();
					for (int j= 0; j<luxuryDrawVO.item[i].list.Count; j++) {
						GameObject go = AssetManager.LoadAtModule("LuxuryDrawItemRenderer", "LuxuryDraw");
						GameObject child = Instantiate(go) as GameObject;
						child.transform.parent = mGrid.transform;
						child.transform.localScale = Vector3.one;
						child.transform.localPosition = Vector3.zero;
						LuxuryDrawItemRenderer luxuryDrawItemRenderer = child.GetComponent<LuxuryDrawItemRenderer>();
						// Every renderer starts with its overlay off.
						luxuryDrawVO.item[i].list[j].tid = 0;
						luxuryDrawItemRenderer.Data = luxuryDrawVO.item[i].list[j];
						mGame.Add(luxuryDrawItemRenderer);
					}
				}
			}
			// Lays out the newly added children.
			mGrid.repositionNow = true;
			// 活动时间
			mLblTime.text = "活动时间" + luxuryDrawVO.time_str;
			mLblTime.MakePixelPerfect();
			// 抽奖次数
			if (mType == 1) {
				mLblPlay.text = "今日次数：" + (luxuryDrawVO.levelFirMax - luxuryDrawVO.levelFirCur).ToString();
			}
			if (mType == 2) {
				mLblPlay.text = "今日次数：" + (luxuryDrawVO.levelTwoMax - luxuryDrawVO.levelTwoCur).ToString();
			}
			if (mType == 3) {
				mLblPlay.text = "今日次数：" + (luxuryDrawVO.levelThreeMax - luxuryDrawVO.levelThreeCur).ToString();
			}
			mLblPlay.MakePixelPerfect();
			// 积分进度条
			if (luxuryDrawVO.scoreCur == 0) {
				mProgress.gameObject.SetActive(false);
			} else {
				mProgress.gameObject.SetActive(true);
			}
			mProgress.width = System.Math.Min(mProgressBg.width - 6, mProgressBg.width * luxuryDrawVO.scoreCur / luxuryDrawVO.scoreMax - 6);
			mLblProgressNum.text = "当前积分" + luxuryDrawVO.scoreCur + "/" + luxuryDrawVO.scoreMax;
			mLblProgressNum.MakePixelPerfect();
		}
	}
}
