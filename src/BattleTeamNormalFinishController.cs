/*
 * Result screen created by BattleTeamController.CreateReward with a BattleTeamRewardValue as its
 * data. CommitData picks the victory or defeat title art and sound, then fills the reward grid and
 * caption. The Report and Confirm buttons forward FINISH_REPORT or FINISH_CONFIRM, with the data,
 * to eventHandler, which the controller sets to its OnFinishBattle.
 */
using UnityEngine;

public class BattleTeamNormalFinishController : UIItemRenderer {
	// ===== 全局变量 - 物体 =====
	private GameObject mLight;
	private UISprite mTitle;
	private UILabel mLabel;
	private UIGrid mSpoilsGrid;
	private GameObject mItemPrefab;
	
	/// <summary>
	/// Background music is stopped here so that the result sound played in InitTitle is heard
	/// alone.
	/// </summary>
	protected override void Start() {
		AudioManager.GetInstance().StopMusic();
		mItemPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");
		mTitle = UnityHelper.GetSprite(transform, "Background/Title");
		mLight = UnityHelper.GetObject(transform, "Background/Light");
		mLabel = UnityHelper.GetLabel(transform, "Label");
		mSpoilsGrid = UnityHelper.Get<UIGrid>(transform, "Spoils/ScrollView/Grid");
		UIButton report = UnityHelper.GetButton(transform, "Report");
		UIButton confirm = UnityHelper.GetButton(transform, "Confirm");
		EventDelegate.Add(report.onClick, OnClickReport);
		EventDelegate.Add(confirm.onClick, OnClickConfirm);
		
		base.Start();
	}
	
	/// <summary>
	/// Data of any other type leaves the screen unchanged.
	/// </summary>
	protected override void CommitData() {
		var data = mData as BattleTeamRewardValue;
		if (data != null) {
			InitTitle(data.result);
			InitData(data);
		}
	}
	
	private UIGoodsItemRenderer CreateRewardItem(Transform parent) {
		GameObject prefab = (GameObject)Instantiate(mItemPrefab);
		prefab.transform.parent = parent;
		prefab.transform.localScale = Vector3.one;
		return prefab.GetComponent<UIGoodsItemRenderer>();
	}
	
	/// <summary>
	/// Victory loads the victory atlas, shows the title's "Sprite" child, adds effect 130123 at
	/// (-8, -48) and turns the light on. Defeat turns the light off. Both cases then set the title
	/// sprite from the chosen atlas and play the matching sound.
	/// </summary>
	private void InitTitle(BattleResult result) {
		UIAtlas atlas = null;
		string music = null;
		if (result == BattleResult.Victory) {
			atlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleVictory"));
			UISprite sprite = UnityHelper.GetSprite(mTitle, "Sprite");
			sprite.gameObject.SetActive(true);
			sprite.atlas = atlas;
			sprite.spriteName = "single";
			GameObject prefab = AssetManager.Load(AssetURI.GetEffectPath("130123"));
			GameObject go = (GameObject)Instantiate(prefab);
			go.transform.parent = mTitle.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3(-8, -48, 0);
			mLight.SetActive(true);
			music = "gamewon";

			UIAnimation animation = go.GetComponent<UIAnimation>();
			animation.depth = 3;
			// Each time the effect finishes it is played again 1 s later; the delay is attached to
			// the effect object, so the loop stops when that object is destroyed.
			animation.onFinished = delegate() {
				UIDelayCall.Begin(go, 1.0f, animation.Play);
			};
		} else {
			mLight.SetActive(false);
			atlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleDefeat"));
			music = "gameover";
		}
		
		mTitle.atlas = atlas;
		mTitle.spriteName = "0000000";
		AudioManager.GetInstance().PlaySound(music);
	}
	
	/// <summary>
	/// Rewards whose ToValue returns null get no grid item. Reposition runs after all items are
	/// added so the grid lays out the new children.
	/// </summary>
	private void InitData(BattleTeamRewardValue val) {
		for (int i = 0; i < val.rewards.Count; i++) {
			object itemData = val.rewards[i].ToValue();
			if (itemData == null) { continue; }
			
			var item = CreateRewardItem(mSpoilsGrid.transform);
			item.Data = itemData;
		}
		mSpoilsGrid.Reposition();
		
		if (val.result == BattleResult.Victory) {
			mLabel.text = "战后你还收获了以下战利品：";
			mLabel.color = new Color(1.0f, 0.9f, 0.0f);
		} else {
			mLabel.text = "抢夺失败... 但意外收获了一些战利品。";
			mLabel.color = new Color(1.0f, 1.0f, 1.0f);
		}
	}
	
	/// <summary>
	/// Does nothing when no handler is set; the controller sets one in CreateReward.
	/// </summary>
	private void OnClickReport() {
		if (eventHandler != null) {
			eventHandler(BattleTeamEventType.FINISH_REPORT, mData);
		}
	}
	
	private void OnClickConfirm() {
		if (eventHandler != null) {
			eventHandler(BattleTeamEventType.FINISH_CONFIRM, mData);
		}
	}
}
