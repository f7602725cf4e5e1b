/*
 * Fills one row of the family activity log from a FamilyHistoryInfoValue: the hero portrait,
 * level, description and time of the entry.
 */
using System;
using UnityEngine;

public class UIFamilyDynamicItemRenderer : UIItemRenderer
{
	private UIGoodsItemRenderer mHeroIcon;
	
	private UILabel mLvLabel;
	
	private UILabel mTimeLabel;
	
	private UILabel mDescLabel; 


	protected override void Start()
	{
		mHeroIcon = UnityHelper.Get<UIGoodsItemRenderer>(transform, "HeroIcon");
		mLvLabel = UnityHelper.Get<UILabel>(transform, "LvCanvas/Label");
		mTimeLabel = UnityHelper.Get<UILabel>(transform, "TimeLabel");
		mDescLabel = UnityHelper.Get<UILabel>(transform, "DescLabel");

		base.Start();
	}

	protected override void CommitData()
	{
		if (mData != null)
		{
			FamilyHistoryInfoValue val = mData as FamilyHistoryInfoValue;
			
			ResourceValue resource = new ResourceValue();
			resource.id = val.hero_id;
			resource.ctype = "hero";
			mHeroIcon.Data = resource.ToValue();
			
			DateTime timeStamp = new DateTime(1970, 1, 1, 0, 0, 0, 0);
			// mtime is read as seconds since the Unix epoch in UTC and then converted to the
			// device's local time. For example, an mtime of 3600 is 01:00:00 UTC on the epoch day
			// before conversion. The result is shown as yyyy-MM-dd HH:mm:ss.
			DateTime updateTime = timeStamp.AddSeconds(val.mtime).ToLocalTime();

			mLvLabel.text = val.level.ToString();
			mTimeLabel.text = updateTime.ToString("yyyy-MM-dd HH:mm:ss");
			mDescLabel.text = val.desc;
		}
	}
}
