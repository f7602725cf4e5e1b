/*
 * Team-picking window: it lists crew members sorted by battle_num, highest first, and lets the
 * player tick members into slot renderers under the team grid. On play it sends their user_ids.
 * After CommitData, the first slot holds GrabPearlModel.mine. Member rows report toggles through
 * EventHandler as "Selected_teammate". mDataNum counts filled slots, the first included, and no
 * add is accepted once it reaches 3. OnPlay reads the slots in the grid's current child order and
 * raises "Go_play" with a "|"-joined id string. OnReturn clears every member's selected flag and
 * hides the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GrabTeamWin : UIItemRenderer {

	
	//1选择队伍
	private UILabel mInfoLabel;
	private UIListContent mMemberList;
	private UIGrid mTeamList;
	//2出战按钮
	private UILabel mPlayInfoLabel;
	private UIButton mPlayBtn;

	/// <summary>
	/// Slot renderers in grid child order. They are rebuilt from GetChildList in Start, in
	/// CommitData and before each add, so the list follows the grid's current order.
	/// </summary>
	private List<UIPlayCanvasItemRenderer> mDataList;

	private UIButton mReturnBtn;

	/// <summary>
	/// Number of filled slots, the leader slot included. EventHandler refuses new members once this
	/// reaches 3.
	/// </summary>
	private int mDataNum = 0;

	protected override void Start()
	{
		//拖拽队伍
		mInfoLabel = UnityHelper.GetLabel(transform, "Top/InfoLabel");
		mInfoLabel.text = "进行龙珠抢夺必须组成3人队伍前往.\n请从你的帮派成员中选择本次抢夺的队员：";
		mMemberList = UnityHelper.Get<UIListContent>(transform, "Top/TopCanvas/ScrollView/ListContent");
		mMemberList.ItemRenderer = AssetManager.LoadAtModule("GtMemberItemRenderer", "GrabPearl");
		mMemberList.eventHandler = EventHandler;
		mTeamList = UnityHelper.Get<UIGrid>(transform, "Bom/BomCanvas/ScrollView/PlayCanvas");
		//开战
		mPlayInfoLabel = UnityHelper.GetLabel(transform, "Bom/PlayInfoLabel");
		mPlayInfoLabel.text = "拖动队伍头像可更改出战顺序.每位成员每天最多只可召集1次.";
		mPlayBtn = UnityHelper.GetButton(transform, "Bom/PlayBtn");
		//返回按钮
		mReturnBtn = UnityHelper.GetButton(transform, "Top/ReturnBtn");		
		
		UIPanel panel = UnityHelper.Get<UIPanel>(transform,"Top/TopCanvas/ScrollView");
		Vector4 vector = panel.baseClipRegion;
		// The clip height follows the screen. With RealHeight 1136 the height is 600 and the
		// center y is -300, so the region's top edge sits at the panel origin.
		vector.w = Config.RealHeight - 536;
		vector.y = -vector.w/2;
		panel.baseClipRegion = vector;
		UISprite sprite = UnityHelper.GetSprite(transform,"Top/TopCanvas");
		// The frame sprite is 34 taller than the clip region, for example 634 for a 600 clip.
		sprite.height = (int)vector.w + 34;
		
		//队伍
		mDataList = new List<UIPlayCanvasItemRenderer> ();
		List<Transform> slots = mTeamList.GetChildList ();
		for (int i = 0; i < slots.Count; i++) {
			mDataList.Add (slots[i].GetComponent<UIPlayCanvasItemRenderer>());
		} 
		
		base.Start ();

		EventDelegate.Add(mPlayBtn.onClick,OnPlay);
		EventDelegate.Add (mReturnBtn.onClick,OnReturn);

	}
	
	/// <summary>
	/// Orders MyCrewInfoValue entries by battle_num, highest first. It returns 1 when y is higher,
	/// which puts y ahead of x. Equal values compare as 0.
	/// </summary>
	private class MemberComparer : IComparer
	{
		int IComparer.Compare (object x, object y)
		{
			if ((y as MyCrewInfoValue).battle_num > (x as MyCrewInfoValue).battle_num)
				return 1;
			if ((y as MyCrewInfoValue).battle_num < (x as MyCrewInfoValue).battle_num)
				return -1;
			else
				return 0;
		}
	}


	protected override void CommitData()
	{
		// Null data leaves both the member list and the slots as they were.
		if (mData != null) {
			List<MyCrewInfoValue> members = mData as List<MyCrewInfoValue>;
			var memberList = new ListCollection (members);
			memberList.Sort (new MemberComparer ());
			mMemberList.DataProvider = memberList; 


			// Empty every slot before refilling, so members from an earlier opening do not remain.
			for (int i = 0;i < mDataList.Count;i++){
				mDataList[i].Data = null;
			}
			mDataNum = 0;
			mDataList = new List<UIPlayCanvasItemRenderer> ();
			List<Transform> slots = mTeamList.GetChildList ();
			for (int i = 0; i < slots.Count; i++) {
				mDataList.Add (slots[i].GetComponent<UIPlayCanvasItemRenderer>());
			} 
			// Slot 0 gets the player's own info and counts toward the three, so at most two more
			// members can be added.
			mDataList[0].Data = GrabPearlModel.mine;
			mDataNum ++;
		}
	}
	
	private void EventHandler (string type,object data)
	{
		switch (type) {
		case "Selected_teammate":
			MyCrewInfoValue member = data as MyCrewInfoValue;
			// The row's toggle has already written selected before raising this event.
			if(member.selected == 1)
			{
				// The team is full. The tick is undone on the data and the row is refreshed so its
				// checkbox clears.
				if(mDataNum >= 3)
				{
					LabelAlert.Show("最多只能召集两位队员");
					member.selected = 0;
					mMemberList.DataProvider.UpdateItem(member);
				}
				else
				{
					mDataList = new List<UIPlayCanvasItemRenderer> ();
					List<Transform> slots = mTeamList.GetChildList ();
					for (int i = 0; i < slots.Count; i++) {
						mDataList.Add (slots[i].GetComponent<UIPlayCanvasItemRenderer>());
					} 
					
					// Fill the first empty slot in current child order, so a gap left by a removal
					// is reused.
					for(int i = 0;i < mDataList.Count;i++){
						if(mDataList[i].Data == null )
						{
							mDataList[i].Data = member;
							break;
						}
					}
					mDataNum ++;
				}
			}
			else
			{
				// Unticking empties the slot holding the same user_id and lowers the count. If no
				// slot matches, the count is unchanged.
				for(int i = 0;i < mDataList.Count;i++){
					MyCrewInfoValue myinfo = mDataList[i].Data as MyCrewInfoValue;
					if(myinfo != null && myinfo.user_id == member.user_id )
					{
						mDataList[i].Data = null;
						mDataNum --;
						break;
					}
				}
			}
			break;

		}
	}
	
	
	private void OnPlay()
	{
		ASObject data = new ASObject();
		string fightIds = string.Empty;
		// Slots are read in grid child order, so the ids follow the order shown. For example, ids
		// 5, 9 and 12 give "5|9|12".
		List<Transform> slots = mTeamList.GetChildList ();
		for (int i = 0; i < slots.Count; i++) {
			MyCrewInfoValue member = slots[i].GetComponent<UIPlayCanvasItemRenderer>().Data as MyCrewInfoValue;
			// Any empty slot stops the method with a warning, and nothing is sent.
			if(member == null)
			{
				LabelAlert.Show("请组织好一个3人队伍再开战");
				return;
			}
			if(fightIds != string.Empty){
				fightIds += "|";
			}
			fightIds += member.user_id.ToString();
		} 
		data["fight_ids"] = fightIds;
		eventHandler.Invoke("Go_play",data);
	}

	private void OnReturn()
	{
		// Reset selected on the shared member objects so the next opening starts with no ticks.
		List<MyCrewInfoValue> members = mData as List<MyCrewInfoValue>;
		for (int i = 0; i < members.Count; i++) {
			members[i].selected = 0;
		}
		gameObject.SetActive (false);
	}
}
