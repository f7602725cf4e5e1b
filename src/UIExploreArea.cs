/*
 * Shows the state of one exploration area from an ExploreAreaValue: its name, remaining time, the
 * count on the Special button, the battle number and a scrolling event log. CommitData fills every
 * label and switches the child UIExploreMap between walking and standing by whether ctime is above
 * zero. It then rebuilds the log, and BuildDescription tells the map to play a story or a battle
 * for an event it has not seen before. mLastIndex carries the last event idx from one build to the
 * next, and mText keeps the built log so UpdateTime can append the countdown without rebuilding
 * it. Button clicks are forwarded as named triggers through onTrigger.
 */
using UnityEngine;

public class UIExploreArea : UIScriptBehaviour
{
	protected override void Start()
	{
		this.mName = UnityHelper.GetLabel(base.transform, "Title/Label");
		this.mTime = UnityHelper.GetLabel(base.transform, "Time");
		this.mCount = UnityHelper.GetLabel(base.transform, "Special/Number");
		this.mDescription = UnityHelper.GetLabel(base.transform, "Description/ScrollView/Label");
		this.mAbility = UnityHelper.GetLabel(base.transform, "Ability/Label");
		this.mMap = UnityHelper.Get<UIExploreMap>(base.transform, "Map/Panel");
		// The Refresh button is looked up under the map panel, not under this transform.
		UIButton refreshButton = UnityHelper.GetButton(this.mMap, "Refresh");
		UIButton totalButton = UnityHelper.GetButton(base.transform, "Total");
		UIButton specialButton = UnityHelper.GetButton(base.transform, "Special");
		UIButton backButton = UnityHelper.GetButton(base.transform, "Back");
		UIButton closeButton = UnityHelper.GetButton(base.transform, "Close");
		EventDelegate.Add(refreshButton.onClick, new EventDelegate.Callback(this.OnClickRefresh));
		EventDelegate.Add(totalButton.onClick, new EventDelegate.Callback(this.OnClickTotal));
		EventDelegate.Add(specialButton.onClick, new EventDelegate.Callback(this.OnClickSpecial));
		EventDelegate.Add(backButton.onClick, new EventDelegate.Callback(this.OnClickBack));
		EventDelegate.Add(closeButton.onClick, new EventDelegate.Callback(this.OnClickClose));
		base.Start();
	}

	protected override void CommitData()
	{
		// Data that is null or not an ExploreAreaValue leaves every label as it was, and so does
		// an area_id with no XmlExploreArea row.
		ExploreAreaValue exploreAreaValue = this.mData as ExploreAreaValue;
		if (exploreAreaValue != null)
		{
			XmlExploreArea data = XmlModel.Get<XmlExploreArea>(exploreAreaValue.area_id);
			if (data == null)
			{
				return;
			}
			this.mName.text = data.name;
			this.mCount.text = exploreAreaValue.adv_cout.ToString();
			// The count label is hidden when adv_cout is zero or below: 0 hides it, while 3 shows
			// "3".
			this.mCount.gameObject.SetActive(exploreAreaValue.adv_cout > 0);
			this.mAbility.text = exploreAreaValue.battle_num.ToString();
			this.mTime.text = "剩余冒险时间: " + TimeHelper.GetString(exploreAreaValue.ctime);
			// While time remains the map scrolls and the owner walks; at zero everything stands
			// still.
			if (exploreAreaValue.ctime > 0)
			{
				this.mMap.Walk();
			}
			else
			{
				this.mMap.Stand();
			}
			// The log is cached in mText because UpdateTime appends the countdown to it on every
			// refresh.
			this.mText = this.BuildDescription(exploreAreaValue);
			this.mDescription.text = this.mText;
		}
	}

	/// <summary>
	/// Concatenates a fixed header, then for each event a marker, its opening text and its outcome
	/// text. Only the last event can be live, and only when its idx is newer than mLastIndex from
	/// the previous build. While ctime is above zero a live event gets only its opening, and the
	/// map plays a story (etype_id 1) or a battle (etype_id above 1). Example: mLastIndex 4, events
	/// with idx 3, 4, 5 and ctime 60 print events 3 and 4 in full, and event 5 gets its opening
	/// only and starts a map animation.
	/// </summary>
	private string BuildDescription(ExploreAreaValue value)
	{
		string text = "[ff4ea0]探索中所得的龙珠可用作举办帮派活动，将自动存入到帮派中。[-]\n\n";
		int count = value.eventlist.Count;
		bool liveShown = false;
		for (int i = 0; i < count; i++)
		{
			ExploreEventValue exploreEventValue = value.eventlist[i];
			// With mLastIndex at -1, meaning no earlier build, every event is printed in full and
			// no animation starts. The same happens when the last idx equals mLastIndex, as on a
			// repeated refresh of unchanged data.
			if (this.mLastIndex != -1 && i >= count - 1 && exploreEventValue.idx > this.mLastIndex)
			{
				liveShown = true;
				text += "探索中...";
				text += this.BuildEventFront(exploreEventValue);
				// With ctime at zero the live event also gets its outcome and no animation is
				// played.
				if (value.ctime == 0)
				{
					text += this.BuildEventRear(exploreEventValue);
				}
				else if (exploreEventValue.etype_id == 1)
				{
					this.mMap.Story(value);
				}
				else if (exploreEventValue.etype_id > 1)
				{
					this.mMap.Battle(value, exploreEventValue);
				}
			}
			else
			{
				text += "探索中...";
				text += this.BuildEventFront(exploreEventValue);
				text += this.BuildEventRear(exploreEventValue);
			}
		}
		// A trailing marker is added while time remains and no live event was printed; at zero a
		// fixed red-coloured line is added instead.
		if (value.ctime > 0 && !liveShown)
		{
			text += "探索中...";
		}
		else if (value.ctime == 0)
		{
			text += "[ff0000]探索结束，请到领奖中心领奖！[-]";
		}
		// Recorded after the loop so the check above always compares against the previous build;
		// an empty list leaves mLastIndex unchanged.
		if (count > 0)
		{
			this.mLastIndex = value.eventlist[count - 1].idx;
		}
		return text;
	}

	/// <summary>
	/// Builds an event's opening text from its XmlExploreCase row, chosen by type_id. Types 2 and 3
	/// name the monster with its mon_power. Type 4 names the player from the event's uname and
	/// battle_num, prefixed by fn when fn is not empty. Type 1, any other type and a missing row
	/// give an empty string.
	/// </summary>
	private string BuildEventFront(ExploreEventValue value)
	{
		string text = string.Empty;
		XmlExploreCase xmlExploreCase = XmlModel.Get<XmlExploreCase>(value.event_id);
		if (xmlExploreCase == null)
		{
			return text;
		}
		switch (xmlExploreCase.type_id)
		{
		case 2:
			text = text + "\n你遇到了[ff0000]" + xmlExploreCase.name + "[-]";
			text = text + "(战力[ff0000]" + xmlExploreCase.mon_power + "[-])";
			text += "的袭击，开始交战！\n战斗中...";
			break;
		case 3:
			text += "\n一股强大的妖力汹涌而至！你遭遇到了BOSS级怪物[ff0000]";
			text = text + xmlExploreCase.name + "[-](战力[ff0000]" + xmlExploreCase.mon_power;
			text += "[-])立即迎敌！\n战斗中...";
			break;
		case 4:
			text += "\n你遭受到了";
			if (value.fn != string.Empty)
			{
				text = text + "[ff0000]" + value.fn + "[-]帮派的成员";
			}
			text = text + "[ff0000]" + value.uname + "[-]";
			text = text + "(战力[ff0000]" + value.battle_num + "[-])";
			text += "的袭击抢夺！展开斗法！\n斗法中...";
			break;
		}
		return text;
	}

	/// <summary>
	/// Builds the outcome text by the same type_id. Type 1 adds case_dec and the reward, types 2
	/// and 3 add the reward only when win is 1, and type 4 lists the reward on both outcomes with a
	/// different line for each. A missing row or any other type gives an empty string.
	/// </summary>
	private string BuildEventRear(ExploreEventValue value)
	{
		string text = string.Empty;
		XmlExploreCase xmlExploreCase = XmlModel.Get<XmlExploreCase>(value.event_id);
		if (xmlExploreCase == null)
		{
			return text;
		}
		switch (xmlExploreCase.type_id)
		{
		case 1:
			text = text + xmlExploreCase.case_dec + "\n";
			text = text + "[ffba00]你获得了以下奖励：[-]\n[48ff00]" + value.reward + "[-]\n\n";
			break;
		case 2:
		case 3:
			if (value.win == 1)
			{
				text = text + "\n[ff0000]" + xmlExploreCase.name + "[-]死亡，战斗胜利！\n";
				text = text + "[ffba00]你获得了以下奖励：[-]\n[48ff00]" + value.reward + "[-]\n\n";
			}
			else
			{
				text += "\n你的部队已全部阵亡，战斗失败了...\n\n";
			}
			break;
		case 4:
			if (value.win == 1)
			{
				text = text + "\n[ff0000]" + value.uname + "[-]被你打的满地找牙，仓惶逃跑，斗法胜利了！\n";
				text = text + "[ffba00]你从对方身上夺得了以下战利品：[-]\n[48ff00]" + value.reward + "[-]\n\n";
			}
			else
			{
				text += "\n你的部队伤亡惨重，只能狼狈逃离，斗法失败...\n";
				text = text + "[ffba00]对方从你身上夺走了以下物品：[-][48ff00]\n" + value.reward + "[-]\n\n";
			}
			break;
		}
		return text;
	}

	/// <summary>
	/// Each click handler does nothing when no onTrigger is attached, and otherwise sends a fixed
	/// event name with null data.
	/// </summary>
	private void OnClickRefresh()
	{
		if (this.onTrigger != null)
		{
			this.onTrigger("ClickRefresh", null);
		}
	}

	private void OnClickTotal()
	{
		if (this.onTrigger != null)
		{
			this.onTrigger("ClickTotal", null);
		}
	}

	/// <summary>
	/// The Special button raises ClickMeeting, not a name matching the button.
	/// </summary>
	private void OnClickSpecial()
	{
		if (this.onTrigger != null)
		{
			this.onTrigger("ClickMeeting", null);
		}
	}

	private void OnClickBack()
	{
		if (this.onTrigger != null)
		{
			this.onTrigger("BackMain", null);
		}
	}

	private void OnClickClose()
	{
		// Closing is refused with an alert while ctime is above zero, so CloseArea is sent only
		// once the time has run out.
		ExploreAreaValue exploreAreaValue = this.mData as ExploreAreaValue;
		if (exploreAreaValue.ctime > 0)
		{
			LabelAlert.Show("探索结束后才能关闭界面。", null);
			return;
		}
		if (this.onTrigger != null)
		{
			this.onTrigger("CloseArea", null);
		}
	}

	/// <summary>
	/// Does nothing before mIsStart is set or without area data. The description becomes the cached
	/// mText plus nexttime in parentheses, so only CommitData rebuilds the event log itself.
	/// </summary>
	public void UpdateTime()
	{
		ExploreAreaValue exploreAreaValue = this.mData as ExploreAreaValue;
		if (this.mIsStart && exploreAreaValue != null)
		{
			this.mTime.text = "剩余冒险时间: " + TimeHelper.GetString(exploreAreaValue.ctime);
			this.mDescription.text = this.mText + " （" + exploreAreaValue.nexttime + "）";
		}
	}

	/// <summary>
	/// Re-reads adv_cout from the current data and applies the same hide-at-zero rule as
	/// CommitData.
	/// </summary>
	public void UpdateMeetCount()
	{
		ExploreAreaValue exploreAreaValue = this.mData as ExploreAreaValue;
		if (exploreAreaValue != null)
		{
			this.mCount.text = exploreAreaValue.adv_cout.ToString();
			this.mCount.gameObject.SetActive(exploreAreaValue.adv_cout > 0);
		}
	}

	public void UpdateAbility()
	{
		ExploreAreaValue exploreAreaValue = this.mData as ExploreAreaValue;
		if (exploreAreaValue != null)
		{
			this.mAbility.text = exploreAreaValue.battle_num.ToString();
		}
	}

	public TypeEventHandler onTrigger;

	private UILabel mName;

	private UILabel mTime;

	private UILabel mCount;

	private UILabel mAbility;

	private UILabel mDescription;

	private UIExploreMap mMap;

	/// <summary>
	/// idx of the last event seen by BuildDescription, or -1 until the first build that has events.
	/// </summary>
	private int mLastIndex = -1;

	/// <summary>
	/// Log text from the latest BuildDescription, reused by UpdateTime.
	/// </summary>
	private string mText = string.Empty;
}
