/*
 * Fills the inherited presents view with box-opening progress. Start skips the base Start, builds
 * the view with the reward renderer, and subscribes to the model before requesting its data. The
 * success event carries no payload, so the handler reads boxPresentsValue from the model.
 */
using UnityEngine;

public class BoxPresentsController : HeroPresentsController 
{
	BoxPresentsModel mBoxPresentsModel ;

	protected override void Start ()
	{
		InitView();
		InitEvent();
	}

	protected override void OnDestroy ()
	{
		if (mBoxPresentsModel != null)
		{
			mBoxPresentsModel.RemoveObserver(BoxPresentsType.GET_BOX_PRESENTS_VALUE_SUCCEED,OnGetBoxPresentsValueSucceed);
		}
	}

	protected override void InitView ()
	{
		base.InitView ();
		mListContent.ItemRenderer = AssetManager.LoadAtModule("PresentsRewardItemRenderer", "Controls");
	}

	void InitEvent ()
	{
		mBoxPresentsModel = ModelManager.GetModel<BoxPresentsModel>();
		mBoxPresentsModel.AddObserver(BoxPresentsType.GET_BOX_PRESENTS_VALUE_SUCCEED,OnGetBoxPresentsValueSucceed);
		
		mBoxPresentsModel.DoGetBoxPresents();
	}
	
	void OnGetBoxPresentsValueSucceed (object data)
	{
		mActivityTime.text  = "[00FF00]活动时间: " + mBoxPresentsModel.boxPresentsValue.time_str;
		mDescription.text   = mBoxPresentsModel.boxPresentsValue.desc;
		// The remaining count is next_count minus count. With count 3 and next_count 10 the label
		// shows 7 more boxes, progress reads 3/10 with the count in red, and the bar value is 0.3.
		mRewardConditions.text = "[000000]再开启[-]" +  "[00ff00]" + (mBoxPresentsModel.boxPresentsValue.next_count - mBoxPresentsModel.boxPresentsValue.count) + "[-]"+"[000000]" + "个宝箱后即可获得[-]";
		// Once count reaches next_count, the count turns green, the complete label shows and the
		// reward area hides.
		if (mBoxPresentsModel.boxPresentsValue.count < mBoxPresentsModel.boxPresentsValue.next_count)
		{
			mProgressLabel.text = "[FF0000]" + mBoxPresentsModel.boxPresentsValue.count + "[-]"+"[00FF00]/" + mBoxPresentsModel.boxPresentsValue.next_count + "[-]";
			mCompleteLabel.gameObject.SetActive(false);
			mReward.SetActive(true);

		}
		else
		{
			mProgressLabel.text = "[00FF00]" + mBoxPresentsModel.boxPresentsValue.count + "[-]"+ "[00FF00]/" + mBoxPresentsModel.boxPresentsValue.next_count + "[-]";
			mCompleteLabel.gameObject.SetActive(true);
			mReward.SetActive(false);
		}
		mProgressBar.value = (float)mBoxPresentsModel.boxPresentsValue.count/(float)mBoxPresentsModel.boxPresentsValue.next_count;
		mListContent.DataProvider = mBoxPresentsModel.GetPresentsRewardCollection();
	}
	
}
