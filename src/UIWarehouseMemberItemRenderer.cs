/*
 * Fills one row of the warehouse member list from a FamilyMemberInfoValue and controls access to
 * the allocation button. A click goes through only if the logged-in user's family_place is 1. The
 * row's member must also have a total contribute that reaches offer_need of the XmlBoss with id 1.
 * In that case "Open_warehouse_allocation" is raised with the member's user_id; otherwise a
 * LabelAlert explains why.
 */
using UnityEngine;

public class UIWarehouseMemberItemRenderer : UIItemRenderer
{
	//姓名
	private UILabel mName;
	
	//等级
	private UILabel mLvLabel;
	
	//战力
	private UILabel mCombatNum;
	
	//总贡献度
	private UILabel mToralNum;
	
	//头像
	private UIGoodsItemRenderer mHeroIcon;
	
	//分配按钮
	private UIButton mAllocationButton;
	
	private UILabel mProfessionLabel;


	protected override void Start()
	{
		mName = UnityHelper.Get<UILabel>(transform, "LeftTopCanvas/Name");
		mLvLabel = UnityHelper.Get<UILabel>(transform, "LeftTopCanvas/LvLabel");
		mCombatNum = UnityHelper.Get<UILabel>(transform, "CombatLabel/CombatNum");
		mHeroIcon = UnityHelper.Get<UIGoodsItemRenderer>(transform, "HeroIcon");
		mAllocationButton = UnityHelper.Get<UIButton>(transform, "AllocationBtn");
		mToralNum = UnityHelper.Get<UILabel>(transform, "TotalDedicationLabel/ToralNum");
		mProfessionLabel = UnityHelper.Get<UILabel>(transform, "ProfessionLabel");

		base.Start();

		EventDelegate.Add(mAllocationButton.onClick, OnAllocationClick);
	}

	protected override void CommitData()
	{
		if (mData != null)
		{
			FamilyMemberInfoValue val = mData as FamilyMemberInfoValue;
			mName.text = val.nickname;
			mLvLabel.text = "Lv." + val.level;
			mCombatNum.text = val.btscore.ToString();
			mToralNum.text = val.contribute.ToString();
			
			ResourceValue resource = new ResourceValue();
			resource.id = val.hero_id;
			resource.ctype = "hero";
			mHeroIcon.Data = resource.ToValue();
			
			// family_place values 1, 2 and 3 map to the three rank titles, and other values leave
			// the label unchanged.
			switch (val.family_place)
			{
				case 1:
					mProfessionLabel.text = "帮主";
					break;
				case 2:
					mProfessionLabel.text = "副帮主";
					break;
				case 3:
					mProfessionLabel.text = "成员";
					break;
			}

		}
	}
	
	private void OnAllocationClick()
	{
        AudioManager.PlayButtonSound();
        // This check uses the viewer's own rank from GlobalModel, not the rank of the member shown
        // in this row.
        if (GlobalModel.GetUser().family_place != 1)
        {
            LabelAlert.Show("只有帮主有分配权限！", null);
            return;
        }
		FamilyMemberInfoValue val = mData as FamilyMemberInfoValue;
		XmlBoss boss = XmlModel.Get<XmlBoss>(1);
		// The threshold is inclusive: with offer_need 1000, a contribute of 1000 passes and 999
		// shows the alert.
		if (val.contribute >= boss.offer_need)
		{
			eventHandler("Open_warehouse_allocation", val.user_id);
		}
		else
		{
			LabelAlert.Show("总贡献值达到" + boss.offer_need + "的成员才能获得奖励分配。", null);
		}
	}
}
