/*
 * A display-only family-list row. It fills the same name, level, chief, member-count, declaration
 * and rank labels from a FamilyListValue, but only the MoreBackground button gets a click
 * listener. That button is shown only on the row whose family_id is 999999. Clicking it plays the
 * button sound and raises "Get_more_family" with no payload.
 */
using UnityEngine;

public class UIArmyGroupListItemRenderer : UIItemRenderer
{
	private UILabel mArmyGroupName;
	
	private UILabel mArmyGroupLv;
	
	private UILabel mArmyChiefName;
	
	private UILabel mArmyChiefLv;
	
	private UILabel mMemberNum;
	
	private UILabel mDeclarationInfoLabel;
	
	private UILabel mRankNum;
	
	private UIButton mMoreBtn;
	
	
	protected override void Start()
	{
		mArmyGroupName = UnityHelper.GetLabel(transform, "Title/NameLabel");
		mArmyGroupLv = UnityHelper.GetLabel(transform, "Title/LvNum");
		mRankNum = UnityHelper.GetLabel(transform, "Title/RankBg/Label");
		mArmyChiefName = UnityHelper.GetLabel(transform, "ArmyChiefName");
		mArmyChiefLv = UnityHelper.GetLabel(transform, "ArmyChiefLv");
		mMemberNum = UnityHelper.GetLabel(transform, "MemberNum");
		mDeclarationInfoLabel = UnityHelper.GetLabel(transform, "DeclarationInfoLabel");
		mMoreBtn = UnityHelper.GetButton(transform, "MoreBackground");
		
		base.Start();
		
		EventDelegate.Add(mMoreBtn.onClick, OnMore);
	}
	
	protected override void CommitData()
	{
		if (mData != null)
		{
			FamilyListValue val = mData as FamilyListValue;

			if (val.family_id == 999999)
			{
				mMoreBtn.gameObject.SetActive(true);
			}
			else
			{
				mMoreBtn.gameObject.SetActive(false);
			}

			mArmyGroupName.text = val.family_name;
			mArmyGroupLv.text = val.level.ToString();
			mArmyChiefName.text = val.owner_name;
			// An own_lv of 12 gives "Lv.12", and the member label joins cur_player and max_player,
			// for example "18/30".
			mArmyChiefLv.text = "Lv."+ val.own_lv;
			mMemberNum.text = val.cur_player + "/" + val.max_player;
			mDeclarationInfoLabel.text = val.outside_desc;
			
			mRankNum.text = val.index.ToString();
		}
	}
	
	private void OnApply()
	{
		FamilyListValue val = mData as FamilyListValue;
		
		if (val.have_apply == 1)
		{
			eventHandler("Cance_apply_family", val.family_id);
		}
		else
		{
			eventHandler("Apply_family", val.family_id);
		}
	}
	
	private void OnMore()
	{
		AudioManager.PlayButtonSound();
		eventHandler("Get_more_family", null);
	}
}
