/*
 * Drives the growth plan screen. On Start it lays out the reward list, subscribes to
 * GrowthProjectModel, and asks the server for the plan state. When that state arrives, it rebuilds
 * the reward list, disables the buy button when get is 1, and springs the list toward the first
 * claimable row. Buying first checks the user's gold against the plan's buy price. Claiming passes
 * a row's level and gold to the model. Observers are removed in OnDestroy so the model stops
 * calling this view's handlers.
 */
using UnityEngine;

public class GrowthProjectController : Controller
{
	private UIPanel mListPanel;

	private UIButton mButtonRecharge;
	private UIButton mButtonBuy;

	private UIListContent mListContent;
	private UIScrollView mScrollView;

	private GrowthProjectModel mGrowthProjectModel;

	protected override void Start()
	{
		InitView ();
		InitEvent ();
	}

	void Update ()
	{
		
	}

	protected override void OnDestroy ()
	{
		// The model is null if Start never ran, and in that case nothing was registered.
		if (mGrowthProjectModel != null) {
			mGrowthProjectModel.RemoveObserver ("grow_open_treasure_succeed",	OnGrowOpenTreasureSucceed);
			mGrowthProjectModel.RemoveObserver ("get_grow_treasure_succeed",	OnGetGrowTreasureSucceed);
		}
		base.OnDestroy ();
	}

	private void InitView()
	{
		mListPanel = UnityHelper.Get<UIPanel> (transform, "RewardList/ScrollPanel");

		mButtonRecharge = UnityHelper.Get<UIButton> (transform, "Recharge");
		mButtonBuy = UnityHelper.Get<UIButton> (transform, "Buy");

		mScrollView = UnityHelper.Get<UIScrollView> (transform, "RewardList/ScrollPanel");
		
		mListContent = mListPanel.GetComponentInChildren<UIListContent> ();
		mListContent.ItemRenderer = AssetManager.LoadAtModule ("GrowthProjectRewardItemRenderer", "GrowthProject");
		mListContent.eventHandler = OnClickGetReward;
		
		Vector4 vector = mListPanel.baseClipRegion;
		// The clip height follows the screen. With RealHeight 1136 the height is 520 and the
		// center y is -260.
		vector.w = Config.RealHeight - 616f;
		vector.y = -vector.w / 2;
		mListPanel.baseClipRegion = vector;

		UITexture bg = UnityHelper.Get<UITexture> (transform, "Background");
		// Places the background half a screen below this transform's origin.
		bg.transform.localPosition = new Vector3(0, - Config.RealHeight / 2, 0);
	}

	private void InitEvent()
	{
		mGrowthProjectModel = ModelManager.GetModel<GrowthProjectModel>();
		
		mGrowthProjectModel.AddObserver ("grow_open_treasure_succeed",	OnGrowOpenTreasureSucceed);
		mGrowthProjectModel.AddObserver ("get_grow_treasure_succeed",	OnGetGrowTreasureSucceed);
		
		EventDelegate.Add(mButtonBuy.onClick, OnClickBuyProject);
		EventDelegate.Add(mButtonRecharge.onClick, OnClickRecharge);

		// The request is sent after the observers are added, so the reply's notification reaches
		// OnGrowOpenTreasureSucceed.
		mGrowthProjectModel.DoGrowOpenTreasure ();
	}

	private void OnClickBuyProject()
	{
		AudioManager.PlayButtonSound();
		// If gold is short, the money alert opens and no request is sent.
		if (GlobalModel.GetUser().gold < mGrowthProjectModel.growthProjectValue.buy)
		{
			MoneyAlert.Show ();
			return;
		}

		// Type 1 with no level is a purchase. The model then shows its purchase message.
		mGrowthProjectModel.DoGetGrowTreasure (1);
	}

	private void OnClickRecharge()
	{
		AudioManager.PlayButtonSound();
		RechargePopup.Show (1);
	}

	private void OnClickGetReward(string type, object data)
	{
		GrowthProjectItemValue item = data as GrowthProjectItemValue;
		// Type 2 with the row's level claims that row. The model keeps gold for the reward popup.
		mGrowthProjectModel.DoGetGrowTreasure (2, item.level, item.gold);
	}

	private void OnGrowOpenTreasureSucceed(object data)
	{
		mListContent.DataProvider = mGrowthProjectModel.GetRewardListCollection ();
		// Buy stays enabled for any get value other than 1.
		mButtonBuy.isEnabled = mGrowthProjectModel.growthProjectValue.get == 1 ? false : true;
		CheckRewardListScroller ();
	}

	/// <summary>
	/// 检查是否需要滚动奖励列表
	/// </summary>
	private void CheckRewardListScroller()
	{
		//检查是否有领取的项
		bool result = false;
		// Finds the first row with status 1. Until one is found, each status 2 row moves pos past
		// itself. Statuses 2,2,1,0 give pos 2. Statuses 2,2,0 give pos 2 with no status 1. All 2s
		// give pos equal to the count.
		int pos = 0;
		for (int i = 0; i < mListContent.DataProvider.Count; i ++)
		{
			GrowthProjectItemValue item = (GrowthProjectItemValue)mListContent.DataProvider[i];
			if (!result)
			{
				if (item.status == 1)
				{
					result = true;
					pos = i;
				}
				else if (item.status == 2)
				{
					pos = i + 1;
				}
			}
		}
		
		if (result)
		{
			//滚动到该项
			ScrollerRewardList(pos);
		}
		else
		{
			// pos equals the count only when the last row has status 2 and no earlier row has
			// status 1. It is clamped so the scroll targets a real row.
			if (pos == mListContent.DataProvider.Count)
			{
				pos = mListContent.DataProvider.Count - 1;
			}
			ScrollerRewardList(pos);
		}
	}

	//滚动列表
	private void ScrollerRewardList(int pos)
	{
		// Rows are treated as 140 high with a 30 offset, so pos 2 springs the panel to y 310.
		Vector3 tagVector = new Vector3 (0, 140 * pos + 30, 0);
		SpringPanel.Begin (mScrollView.panel.cachedGameObject, tagVector, 10);
	}

	private void OnGetGrowTreasureSucceed(object data)
	{
		
	}
}
