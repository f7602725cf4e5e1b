/*
 * Fills one growth-plan reward row from a GrowthProjectItemValue. The button state and caption
 * come from status, the icon and frames from one fixed resource record, and the texts from level
 * and gold. CommitData relies on the widgets that Start looks up. Clicking the get button passes
 * "click_get" and the row's data to eventHandler.
 */
using UnityEngine;

public class UIGrowthProjectRewardItemRenderer : UIItemRenderer
{
	private GameObject mItem;

	private UILabel mLabelGrowthName;

	private UILabel mLabelGrowthDesc;

	private UILabel mLabelItemNumber;

	private UILabel mLabelButtonGet;

	private UISprite mSpriteItemBorder;

	private UISprite mSpriteItemIcon;

	private UISprite mSpriteItemIconBg;

	private UIButton mButtonGet;

	private GameObject atlas;

	private GameObject atlasBg;

	protected override void Start()
	{
		mItem = UnityHelper.GetObject(base.transform, "Reward");
		mLabelGrowthName = UnityHelper.Get<UILabel>(base.transform, "Title/Label");
		mLabelGrowthDesc = UnityHelper.Get<UILabel>(base.transform, "Description");
		mSpriteItemBorder = UnityHelper.Get<UISprite>(mItem, "Border");
		mSpriteItemIcon = UnityHelper.Get<UISprite>(mItem, "Border/Icon");
		mSpriteItemIconBg = UnityHelper.Get<UISprite>(mItem, "Border/IconBg");
		mLabelItemNumber = UnityHelper.Get<UILabel>(mItem, "Number");
		mButtonGet = UnityHelper.Get<UIButton>(base.transform, "GetReward");
		mLabelButtonGet = UnityHelper.GetLabel(mButtonGet, "Label");
		EventDelegate.Add(mButtonGet.onClick, OnClickGet);
		base.Start();
	}

	private void OnClickGet()
	{
		AudioManager.PlayButtonSound();
		eventHandler("click_get", mData);
	}

	protected override void CommitData()
	{
		// The cast throws if mData holds another type. A null value leaves the row as it was.
		GrowthProjectItemValue growthProjectItemValue = (GrowthProjectItemValue)mData;
		if (growthProjectItemValue != null)
		{
			// Only status 1 enables the button. Status 2 shows the claimed caption, and every
			// other status shows the claim caption, still disabled unless the status is 1.
			mButtonGet.isEnabled = growthProjectItemValue.status == 1;
			if (growthProjectItemValue.status == 2)
			{
				mLabelButtonGet.text = "已领取";
			}
			else
			{
				mLabelButtonGet.text = "领取";
			}
			// The icon, quality frames and reward name always come from record 99902, whatever the
			// item data holds. Only the amount and level vary per row.
			XmlResourceBaseCell xmlResourceBaseCell = XmlModel.Get<XmlResourceBaseCell>(99902);
			atlas = AssetManager.LoadAtCommon("DirectIcon");
			atlasBg = AssetManager.LoadAtCommon("Controls");
			mSpriteItemIcon.atlas = atlas.GetComponent<UIAtlas>();
			mSpriteItemBorder.atlas = atlasBg.GetComponent<UIAtlas>();
			mSpriteItemIconBg.atlas = atlasBg.GetComponent<UIAtlas>();
			mSpriteItemIcon.spriteName = xmlResourceBaseCell.head_icon;
			// Sprite names are built from quality, so a quality of 3 selects "item_frame_3" and
			// "frame_color_3".
			mSpriteItemBorder.spriteName = "item_frame_" + xmlResourceBaseCell.quality;
			mSpriteItemIconBg.spriteName = "frame_color_" + xmlResourceBaseCell.quality;
			mLabelItemNumber.text = growthProjectItemValue.gold.ToString();
			// The bracketed hex codes are NGUI color tags, and [-] ends the color. A level of 30
			// gives the title "30级成长计划".
			mLabelGrowthName.text = "[990066]" + growthProjectItemValue.level + "级成长计划[-]";
			mLabelGrowthDesc.text = "[993300]达到" + growthProjectItemValue.level + "级即可领取" + growthProjectItemValue.gold + xmlResourceBaseCell.name + "[-]";
		}
	}
}
