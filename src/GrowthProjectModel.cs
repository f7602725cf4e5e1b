/*
 * Holds the growth plan state and exchanges two registered socket messages with the server: 24/7
 * fetches the plan, and 24/8 buys it or claims a level. A fetch reply replaces growthProjectValue
 * and notifies "grow_open_treasure_succeed". A buy or claim reply notifies
 * "get_grow_treasure_succeed" and shows a message or a reward popup. It then fetches again so the
 * list refreshes. GetRewardListCollection parses the plan's list string into row values.
 */
using System.Collections.Generic;

public class GrowthProjectModel : Model
{
	private SocketManager 	mSocketManager;

	private ListCollection mRewardListCollection;

	public GrowthProjectValue growthProjectValue;

	/// <summary>
	/// Arguments of the last DoGetGrowTreasure call. The reply handler reads them to choose what to
	/// show.
	/// </summary>
	private int mLevel;
	private int mGold;

	public GrowthProjectModel ()
	{
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterCallback(24, 7, OnGrowOpenTreasureCallback,true);
		mSocketManager.RegisterCallback(24, 8, OnGetGrowTreasureCallback,true);
	}

	private void OnGrowOpenTreasureCallback(ASObject response, ASObject request)
	{
		// The result sits under actionResult, beside the plan's fields read below.
		if (!ActionResult.Check (response["actionResult"]))
				return;
		
		growthProjectValue = ObjectHelper.Get<GrowthProjectValue>(response);
		NotifyAnObserver ("grow_open_treasure_succeed", null);
	}

	private void OnGetGrowTreasureCallback(ASObject response, ASObject request)
	{
		// This reply is checked as a whole, unlike the fetch reply.
		if (!ActionResult.Check (response))
			return;
		
		NotifyAnObserver ("get_grow_treasure_succeed", null);
		// mLevel 0 means the last request was a purchase. Otherwise it was a claim, shown as a
		// one-entry reward of mGold under resource id 99902.
		if (mLevel == 0)
		{
			LabelAlert.Show("购买成功\n\n[00FF00]成长计划[-]");
		}
		else
		{
			List<ResourceValue> newResourceValues = new List<ResourceValue> ();
			ResourceValue resourceValue = new ResourceValue();
			resourceValue.ctype = "resource";
			resourceValue.id = 99902;
			resourceValue.num = mGold;
			newResourceValues.Add(resourceValue);
			RewardPopup.Show(newResourceValues);
		}

		// Fetch again so row statuses and the get flag reflect the change.
		DoGrowOpenTreasure ();
	}

	public ListCollection GetRewardListCollection()
	{
		// Before any plan has been fetched, the result is null.
		if (growthProjectValue == null)
		{
			return null;
		}
		// A fresh collection is built on every call, and the previous one is cleared first.
		if (mRewardListCollection != null)
		{
			mRewardListCollection.Clear();
			mRewardListCollection = null;
		}
		
		// list holds rows split by ',', each with '|'-separated level, gold and status. For
		// example, "10|100|1,20|200|0" gives two rows, the first at level 10 with gold 100 and
		// status 1. A row with fewer than three parts, or with non-numeric parts, throws.
		string[] reward = growthProjectValue.list.Split(new char[]{','});
		mRewardListCollection = new ListCollection();
		for (int i =0; i < reward.Length; i ++)
		{
			string[] item = reward[i].Split(new char[]{'|'});
			GrowthProjectItemValue growthProjectItemValue = new GrowthProjectItemValue();
			growthProjectItemValue.level = int.Parse(item[0]);
			growthProjectItemValue.gold = int.Parse(item[1]);
			growthProjectItemValue.status = int.Parse(item[2]);
			
			mRewardListCollection.Add(growthProjectItemValue);
		}
		
		return mRewardListCollection;
	}

	public void DoGrowOpenTreasure()
	{
		mSocketManager.PushMessage (24, 7, null);
	}

	public void DoGetGrowTreasure(int type, int level = 0, int gold = 0)
	{
		// Stored before sending so the reply handler can read them.
		mGold = gold;
		ASObject send = new ASObject ();
		send ["type"] = type;
		mLevel = level;
		// Level is only sent when non-zero, so a purchase carries just type.
		if (level != 0)
		{
			send ["level"] = level;
		}
		mSocketManager.PushMessage (24, 8, send);
	}
}
