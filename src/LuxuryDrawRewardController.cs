/*
 * Shows the final-gift panel of the luxury draw. CommitData fills the description, the claim
 * button state and a grid of reward icons from the LuxuryDrawVO set by LuxuryDrawController. The
 * claim button asks LuxuryDrawModel for the gift and closes the panel; the popup and the refresh
 * after claiming come from the model's gift callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class LuxuryDrawRewardController : UIScriptBehaviour {

	private UIButton mBtnClose;
	private UIButton mBtnReward;
	private UILabel mLblBtnReward;

	private UIGrid mRewards;
	private List<GameObject> mGame;
	private UILabel mLblDesc;

	protected override void Start ()
	{
		UISprite sprite = UnityHelper.GetSprite (transform, "Background");
		// The background stretches to the full real screen height.
		sprite.height = Config.RealHeight;
		UILabel lblTitle = UnityHelper.GetLabel (this.transform, "Canvas/Top/Label");
		lblTitle.text = "最终大礼";
		lblTitle.MakePixelPerfect();
		mBtnClose = UnityHelper.GetButton (this.transform, "Canvas/BtnClose");
		EventDelegate.Add (mBtnClose.onClick, OnClickClose);
		mBtnReward = UnityHelper.GetButton (this.transform, "Canvas/BtnReward");
		EventDelegate.Add (mBtnReward.onClick, OnClickReward);

		mRewards = UnityHelper.Get<UIGrid> (transform, "Canvas/RewardPanel/RewardList");
		mGame = new List<GameObject> ();
		mLblBtnReward = mBtnReward.GetComponentInChildren<UILabel>();
		mLblDesc = UnityHelper.GetLabel (transform, "Canvas/LabelDesc");
		base.Start ();
	}

	void OnClickClose()
	{
		gameObject.SetActive (false);
	}
	// 领取奖励
	void OnClickReward()
	{
		LuxuryDrawModel luxuryDrawModel = ModelManager.GetModel<LuxuryDrawModel> ();
		luxuryDrawModel.DoLuxuryDrawGiftRequest ();
		// The panel closes without waiting for the server's reply.
		gameObject.SetActive (false);
	}

	protected override void CommitData ()
	{
		base.CommitData ();
		if (Data != null) {
			LuxuryDrawVO luxuryDrawVO = (LuxuryDrawVO)Data;
			mLblDesc.text = "当天抽奖累计达到[00ff00]" + luxuryDrawVO.scoreMax + "积分[-]可领取最终大礼\n次日[ffff00]0点[-]清空积分";
			mLblDesc.MakePixelPerfect();
			// levelSpec 1 marks the gift as taken, so the button is disabled and relabelled.
			if (luxuryDrawVO.levelSpec == 1) {
				mLblBtnReward.text = "已领取";
				mBtnReward.isEnabled = false;
				mLblBtnReward.color = Color.white;
			} else {
				// Claiming is enabled only once scoreCur reaches scoreMax; e.g. 150/200 leaves it
				// disabled with white text, while 200/200 enables it in yellow.
				if (luxuryDrawVO.scoreCur < luxuryDrawVO.scoreMax)
				{
					mBtnReward.isEnabled = false;
					mLblBtnReward.color = Color.white;
				}
				else
				{
					mBtnReward.isEnabled = true;
					mLblBtnReward.color = Color.yellow;
				}
				mLblBtnReward.text = "领取奖励";
			}
			mLblBtnReward.MakePixelPerfect();
			// Old icons are destroyed before rebuilding, since every redraw creates new ones.
			for (int i=0; i<mGame.Count; i++) {
				Destroy(mGame[i].gameObject);
			}
			mGame.Clear ();
			GameObject temp = AssetManager.LoadAtControls("GoodsItemRenderer");
			if (luxuryDrawVO.item_reward != null) {
				for (int i=0; i<luxuryDrawVO.item_reward.Count; i++) {
					GameObject child = Instantiate(temp) as GameObject;
					child.transform.parent = mRewards.transform;
					child.transform.localScale = Vector3.one;
					UIGoodsItemRenderer uiGoodsItemRenderer = child.GetComponent<UIGoodsItemRenderer>();
					if (luxuryDrawVO.item_reward[i].bid == 9) {
						luxuryDrawVO.item_reward[i].ctype = "resource";
					}
					uiGoodsItemRenderer.Data = luxuryDrawVO.item_reward[i].ToValue();
					uiGoodsItemRenderer.eventHandler = OnClickItem;
					mGame.Add (child);
				}
				mRewards.repositionNow = true;
			}
		}
	}

	// 点击item查看奖励item
	private void OnClickItem (string type, object data)
	{
		if (type == UIGoodsItemRenderer.ITEM_CLICK) {
			if(data != null)
			{
				UIGoodsItemRenderer.ShowItem(data);
			}
		}
	}
}
