/*
 * Row for one crew member in the team picker. It shows the member's hero image, name and
 * battle_num, and mirrors selected into a checkbox. When have_call is set, the checkbox is swapped
 * for a fixed label. Toggling writes selected back into the shared MyCrewInfoValue and raises
 * "Selected_teammate", which the team window may undo. The line-up button opens the member's
 * formation popup by user_id.
 */
using UnityEngine;

public class UIGtMemberItemRenderer : UIItemRenderer {

	//选择反映
	private UIGoodsItemRenderer mGoods;
	//名称
	private UILabel mName;
	
	private UILabel mFightLabel;
	//上阵按钮
	private UIButton mLineUpBtn;
	//勾选按钮
	private UIToggle mCheckToggle;

	private UILabel mConveneLabel;

	protected override void Start()
	{
		//选择反映
		mGoods = UnityHelper.Get<UIGoodsItemRenderer> (transform, "GoodsItemRenderer");

		//名称
		mName = UnityHelper.GetLabel (transform, "Name");
		
		mFightLabel = UnityHelper.GetLabel (transform, "FightLabel");
		//上阵按钮
		mLineUpBtn = UnityHelper.GetButton (transform, "LineUpBtn");
		//勾选按钮
		mCheckToggle = UnityHelper.Get<UIToggle> (transform, "CheckToggle");
		
		mConveneLabel = UnityHelper.GetLabel (transform , "ConveneLabel");
		mConveneLabel.text = "已召集过";
		
		base.Start ();
		
		EventDelegate.Add(mLineUpBtn.onClick,OnLineUp);
		EventDelegate.Add (mCheckToggle.onChange,OnCheckChange);

	}
	
	
	protected override void CommitData()
	{
		if (mData != null) {
			MyCrewInfoValue MCWvalue = mData as MyCrewInfoValue;
			//选择物品基准表转化
			ResourceValue value = new ResourceValue ();
			value.id = MCWvalue.img_id;
			value.ctype = "hero";
			mGoods.Data = value.ToValue();

			
			mName.text = MCWvalue.nick_name;
			mFightLabel.text = MCWvalue.battle_num.ToString();
			// A selected value of 1 ticks the box. Any other value leaves it clear.
			if(MCWvalue.selected == 1){
				mCheckToggle.value = true;
			}else{
				mCheckToggle.value = false;
			}

			// Members already called cannot be ticked: the checkbox is hidden and the label is
			// shown in its place.
			if(MCWvalue.have_call)
			{	
				mCheckToggle.gameObject.SetActive(false);
				mConveneLabel.gameObject.SetActive(true);
			}
			else
			{
				mCheckToggle.gameObject.SetActive(true);
				mConveneLabel.gameObject.SetActive(false);
			}
		}
	}
	
	private void OnLineUp()
	{
		AudioManager.PlayButtonSound ();
		MyCrewInfoValue MCWvalue = mData as MyCrewInfoValue;
		CheckFormationPopup.Show (MCWvalue.user_id);
	
	}
	
	private void OnCheckChange()
	{
		MyCrewInfoValue MCWvalue = mData as MyCrewInfoValue;
		// If no data is set yet, the change raises nothing.
		if (MCWvalue == null) {
			return;
		}
		if (mCheckToggle.value) {
			MCWvalue.selected = 1;
		}else{
			MCWvalue.selected = 0;
		}
		eventHandler.Invoke("Selected_teammate",MCWvalue);
		
	}
}
