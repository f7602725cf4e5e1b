/*
 * Shows the rank popup for either dungeon stars or tower floors. The kind is chosen by the type of
 * the object given to Data. Start looks up the child widgets by path and fetches both models.
 * CommitData fills the title, the progress line and the player's own place, and points the list at
 * the matching ranking from the model. The close button destroys the popup, and OnDestroy unhooks
 * the button.
 */
using UnityEngine;

public class RankController : UIAutoCommitBehaviour {

	UISprite titleLabelSprite;
	UILabel mineRankLabel;		//自己排名
	UILabel progressLabel;		//传递进度说明
	UILabel progressValueLabel;	//通关进度值
	UISprite star;	//星
	UIButton close;
	UIPanel scrollView;
	UIListContent mListContent;

	object mData;

	DungeonModel mDungeonModel;
	LockDemonTowerModel mTowerModel;
	/// <summary>
	/// 初始化
	/// </summary>
	protected override void Start () {
		this.titleLabelSprite = UnityHelper.GetSprite(transform, "Background/Title/LabelSprite");
		this.mineRankLabel = UnityHelper.GetLabel(transform, "Background/MineRankSprite/Label");
		this.progressLabel = UnityHelper.GetLabel(transform, "Background/ProgressLabel");
		this.progressValueLabel = UnityHelper.GetLabel(transform, "Background/ProgressLabel/Label");
		this.star = UnityHelper.GetSprite(transform, "Background/ProgressLabel/Label/Star");
		this.close = UnityHelper.GetButton(transform, "CloseButton");
		this.scrollView = UnityHelper.Get<UIPanel>(transform, "ScrollView");
		// The list renderer is the first UIListContent under the ScrollView, and it draws its rows
		// with the Dungeon module's RankItemRenderer prefab.
		this.mListContent = scrollView.GetComponentInChildren<UIListContent>();
		mListContent.ItemRenderer = AssetManager.LoadAtModule("RankItemRenderer","Dungeon");
		EventDelegate.Add(this.close.onClick, new EventDelegate.Callback(OnCloseHandler));	
		this.mDungeonModel = ModelManager.GetModel<DungeonModel>();
		this.mTowerModel = ModelManager.GetModel<LockDemonTowerModel>();
		base.Start();
	}

	void OnDestroy() {
		if(close != null) {
			EventDelegate.Remove(this.close.onClick, new EventDelegate.Callback(OnCloseHandler));
		}
	}
	
	/// <summary>
	/// 提交数据
	/// </summary>
	protected override void CommitData(){
		// Any object that is neither FubenOrderListVO nor TowerOrderVO leaves every widget as it
		// was.
		if(mData != null){
			//副本排名
			if(mData is FubenOrderListVO){
				FubenOrderListVO vo = (FubenOrderListVO)mData;
				this.titleLabelSprite.spriteName = "rank_title_dungeon";
				this.progressLabel.text = "副本进度:";
				this.star.gameObject.SetActive(true);
				// The rows come from the model's stored rank list; mData supplies only the
				// player's own progress and order.
				this.mListContent.DataProvider = mDungeonModel.mDungeonRankListInfo;
				this.progressValueLabel.text = vo.star.ToString();
				// An order of 0 or less means the player is unranked.
				this.mineRankLabel.text = (vo.order > 0) ? vo.order.ToString() : "未上榜"; 
			}else if(mData is TowerOrderVO){
				TowerOrderVO vo = (TowerOrderVO)mData;
				this.titleLabelSprite.spriteName = "rank_title_tower";
				this.progressLabel.text = "爬塔进度:";
				this.star.gameObject.SetActive(false);
				this.mListContent.DataProvider = mTowerModel.mTowerRankListInfo;
				this.progressValueLabel.text = vo.floor.ToString() + "层";
				// The tower line shows floors with a 层 suffix and hides the star, unlike the
				// dungeon line.
				this.mineRankLabel.text = (vo.order > 0) ? vo.order.ToString() : "未上榜"; 
			}
		}
	}
	
	protected void OnCloseHandler() {
		if(this.gameObject != null) {
			// Closing removes the whole popup object rather than hiding it.
			Object.Destroy(this.gameObject);
		}
	}
	
	/// <summary>
	/// 排名数据
	/// </summary>
	public object Data {
		set {
			mData = value;
			this.InvalidNow();
		}
	}
}
