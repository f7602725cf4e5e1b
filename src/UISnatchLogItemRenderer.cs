/*
 * Row for one grab log entry. It formats the time as month, day and h:m:s, and builds a colored
 * sentence naming the pearl from its XmlResourceBaseCell entry. There are three cases. "ak"
 * entries are our attacks that took a pearl. Other entries with win_flag 1 are attacks that took a
 * pearl from us. The rest are repelled attacks, which hide the pearl icon. The icon sprite and
 * count are set in every case.
 */
using UnityEngine;
using System;

public class UISnatchLogItemRenderer : UIItemRenderer {

	private UILabel mTimeLabel;
	private UILabel mInfoLabel;
	
	private UISprite mIcon;
	private UILabel mNumLabel;
	
	protected override void Start()
	{
		mTimeLabel = UnityHelper.GetLabel (transform,"TimeLabel");
		mInfoLabel = UnityHelper.GetLabel (transform, "InfoLabel");
		mIcon = UnityHelper.GetSprite (transform, "Icon");
		mNumLabel = UnityHelper.GetLabel (mIcon.transform,"Label");
		base.Start ();
		
	}
	
	protected override void CommitData()
	{
		DateTime dt;
		if (mData != null) {
			GrabLogValue grabvalue = mData as GrabLogValue;
			 dt = TimeHelper.GetTime (grabvalue.time);
			// Time fields are not zero-padded, so 9:05:07 shows as 9:5:7.
			mTimeLabel.text = dt.Month+"月"+ dt.Day+"日"+ dt.Hour +":" + dt.Minute +":"+ dt.Second;
			XmlResourceBaseCell upgradevalue = XmlModel.Get<XmlResourceBaseCell> (grabvalue.dragon_type);
			// The icon is shown again each time because a reused row may have hidden it for a
			// repelled attack.
			mIcon.gameObject.SetActive(true);
			// Only "ak" counts as our side attacking. Any other value is treated as defending.
			if(grabvalue.fight_side == "ak")
			{
				mInfoLabel.text = "[42FF00]"+"本帮派成员" +"[FFAE00]"+ grabvalue.nickname
						+ "[-]"+"向"+"[FFAE00]"+ grabvalue.enemy_family_name
						+ "[-]"+"帮派发起了进攻，成功夺得了" +"[FF00C6]" + upgradevalue.name +"[-][-]"; 
			}
			else 
			{
				if(grabvalue.win_flag == 1)
				{
			mInfoLabel.text = "[FF0000]"+"[FFAE00]" +  grabvalue.enemy_family_name
				+ "[-]"+"帮派的成员" +"[FFAE00]" +  grabvalue.nickname
				+ "[-]"+"向我们发起了进攻，夺走了" +"[FF00C6]"+ upgradevalue.name 
				+"[-][-]"; 
				}
				else
				{
					mIcon.gameObject.SetActive(false);
					mInfoLabel.text = "[00A2FF]"+"[FFAE00]"+ grabvalue.enemy_family_name
						+ "[-]"+"帮派的成员" +"[FFAE00]" + grabvalue.nickname
						+ "[-]"+"向我们发起了进攻，企图夺走龙珠，但被我们成功击退了！" +"[-]"; 
				}
			
			}

			
			mIcon.spriteName = "daoju_"+ grabvalue.dragon_type;
			mNumLabel.text = "X"+grabvalue.dragon_num;

		}
	}
}
