/*
 * A full-height popup listing the top-damage players, with a description above the list and a
 * close button. Start lays out the background, header, description, clipped list panel and its
 * backing sprite from the screen height. Setting Data copies the entries into one reused
 * collection for the list. Clicking an entry opens that player's formation view and hides the
 * popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class DangerPopupController : UIAutoCommitBehaviour {

	const int WINDOW_HEIGHT = 734;

	public UISprite background;
	public UISprite bg;
	
	public Transform top;
	protected UILabel mLblDesc;

	public UIPanel pnlDanger;

	UIListContent mDangerContent;
	ListCollection mDangerCollection;

	public UIButton btnClose;

	List<BossBattleTopListVO> mData;
	
	protected override void Start()
	{
		background.height = Config.RealHeight;
		background.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2f, 0f);
		bg.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2f, 0f);

		// Places the header at the top edge of bg. With a screen height of 1136 and a bg height of
		// 734, y is -568 + 367 = -201.
		top.localPosition = new Vector3(0f, -Config.RealHeight / 2f + bg.height /2, 0f);

		mDangerCollection = new ListCollection();

		mDangerContent = pnlDanger.GetComponentInChildren<UIListContent>();
		mDangerContent.itemSize = 158;
		mDangerContent.ItemRenderer = AssetManager.LoadAtModule("BossDangerItemRenderer", "BossBattle");
		mDangerContent.eventHandler = OnClickItem;


		mLblDesc = UnityHelper.GetLabel(transform, "LabelDesc");
		mLblDesc.text = "造成伤害总量前十的玩家可获得高额的声望奖励另外最终击杀Boss的玩家会获得一份神秘大奖！";
		mLblDesc.MakePixelPerfect();
		mLblDesc.transform.localPosition = new Vector3(0f, top.localPosition.y - 60f);

		Vector4 clipRegion = pnlDanger.baseClipRegion;
		// The list gets what is left of the 734-high window after the description, 66 and 25. A
		// description 40 high leaves 603, and a y of -301.5 makes the region extend downward from
		// the panel origin.
		clipRegion.w = WINDOW_HEIGHT - mLblDesc.height - 66 - 25;
		clipRegion.y = -clipRegion.w / 2f;
		pnlDanger.baseClipRegion = clipRegion;
		
		pnlDanger.transform.localPosition = new Vector3( 0f, -Config.RealHeight/2f + bg.height/2 - 66f - mLblDesc.height -6f, 0f);

		UISprite sprite = UnityHelper.GetSprite(transform, "Sprite");
		sprite.height = (int)clipRegion.w + 10;
		sprite.transform.localPosition = new Vector3(0f, -Config.RealHeight/2f + bg.height/2 - 66f - mLblDesc.height, 0f);


		EventDelegate.Add (btnClose.onClick, OnClickClose);
		base.Start ();
	}

	void OnClickItem(string type, object data)
	{
		if("clickItem" == type)
		{
			BossBattleTopListVO info = (BossBattleTopListVO)data;
			CheckFormationPopup.Show(info.user_id);
			gameObject.SetActive(false);
		}
	}

	void OnClickClose()
	{
		AudioManager.PlayButtonSound();

		gameObject.SetActive(false);
	}

	public override object Data 
	{
		set 
		{
			mData = value as List<BossBattleTopListVO>;
			InvalidNow();
		}
	}
	
	protected override void CommitData()
	{
		if (mData != null) 
		{
			mDangerCollection.Clear();
			foreach (BossBattleTopListVO v in mData)
			{
				mDangerCollection.Add(v);
			}
			mDangerContent.DataProvider = mDangerCollection;
		}	
	}
}
