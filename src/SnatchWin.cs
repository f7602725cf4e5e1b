/*
 * Detail popup for one rival guild on the grab map. CommitData fills the labels from a
 * FamilyDragonInfValue and reads the member cap for the guild's level from the first XmlBpMenbers
 * entry. It shows the hostile line only when the guild's family_id is in
 * GrabPearlModel.hostile_list. The snatch button passes the same data up as "Open_team_win" and
 * hides this popup. Close only hides it.
 */
using UnityEngine;

public class SnatchWin : UIItemRenderer {

	//战队名称
	private UILabel mGangName;
	//帮派等级
	private UILabel mGangLevel;
	
	private UILabel mGangFight;
	//帮派人数
	private UILabel mGangPeople;
	//获得物品图片
	private UISprite mGrabPearlIcon;
	//龙珠数
	private UILabel mNumLabel;
	
	private UILabel mHostileLabel;

	private UIButton mSnatchBtn;
	
	private UIButton mCloseBtn;

	private UILabel mAdditionLabel;

	protected override void Start()
	{
		Transform from = UnityHelper.Get<Transform> (transform, "From");
		mGangName = UnityHelper.GetLabel (from,"GangName/GangNameLabel");
		mGangLevel = UnityHelper.GetLabel (from,"GangLevel/GangLevelLabel");
		mGangFight = UnityHelper.GetLabel (from,"GangFight/GangFightLabel");
		mGangPeople = UnityHelper.GetLabel (from,"GangPeople/GangPeopleLabel");
		mGrabPearlIcon = UnityHelper.GetSprite (from,"GrabPearlIcon");
		mNumLabel = UnityHelper.GetLabel (from,"NumLabel");
		mHostileLabel = UnityHelper.GetLabel (from, "HostileLabel");
		mHostileLabel.text = "[FFFF00]与该帮派关系："+
			"[-][FF0000]敌对[-]";
		mSnatchBtn = UnityHelper.GetButton (from,"SnatchBtn");
		mCloseBtn = UnityHelper.GetButton (from,"CloseBtn");
		mAdditionLabel = UnityHelper.GetLabel (from, "AdditionLabel");

		base.Start ();
		
		EventDelegate.Add (mCloseBtn.onClick, OnClose);
		EventDelegate.Add (mSnatchBtn.onClick, OnSnatch);
	}
	
	
	protected override void CommitData ()
	{
		if (mData != null) {
			FamilyDragonInfValue info = mData as FamilyDragonInfValue;
			// Only the first entry is used, keyed by "lv" plus the level. A level 3 guild with 12
			// members shows "12/" followed by the value under "lv3".
			XmlBpMenbers memberCaps = XmlModel.GetAll<XmlBpMenbers> ()[0];
			mGangName.text = info.family_name;
			mGangLevel.text = info.level+"级";
			mGangFight.text = info.battle_num.ToString();
			mGangPeople.text = info.crew_num+"/"+memberCaps.GetValue("lv"+info.level);
			mNumLabel.text =  "X"+info.dragon_ball_num;
			// The icon shows the pearl type currently chosen in GrabPearlModel, not a value from
			// the guild.
			mGrabPearlIcon.spriteName = "daoju_" + GrabPearlModel.dragon_type;
			mAdditionLabel.text = "该帮派防守加成为:"+info.defend_rate+"%";
			// Hide first and show only on a match, so a reused popup does not keep the previous
			// guild's state.
			mHostileLabel.gameObject.SetActive(false);
			for(int i = 0;i < GrabPearlModel.hostile_list.Count;i++)
			{
				if (info.family_id == GrabPearlModel.hostile_list [i]) {
					mHostileLabel.gameObject.SetActive(true);
					break;
				}
				
			}
		}
	}
	
	private void OnClose()
	{
		this.gameObject.SetActive (false);
	}
	
	private void OnSnatch()
	{
		// mData is passed unchanged, so the receiver gets the FamilyDragonInfValue.
		eventHandler.Invoke("Open_team_win",mData);
		this.gameObject.SetActive (false);

	}
}
