/*
 * Shows one ItemValue as a goods icon by creating a GoodsItemRenderer child in Start and feeding
 * it a converted ResourceValue on each data change. Clicks on the icon open the item detail.
 */
using UnityEngine;

public class UIItemDetailRenderer : UIItemRenderer {
	
	private ItemValue voData;
	private object dataObject;
	ResourceValue val;

	//物品展示
	UIGoodsItemRenderer itemRenderer;
	
	/// <summary>
	/// 初始化
	/// </summary>
	protected override void Start () {
		this.InitView();
		base.Start();
	}

	private void InitView(){
		GameObject goodsItemRenderer = AssetManager.LoadAtModule("GoodsItemRenderer","Controls");
		// The child sits 45 units below this renderer's origin at unit scale.
		GameObject goodGOItem = Object.Instantiate(goodsItemRenderer) as GameObject;
		goodGOItem.transform.parent = transform;
		goodGOItem.transform.localScale = Vector3.one;
		goodGOItem.transform.localPosition = new Vector3(0, -45, 0);
		itemRenderer = goodGOItem.GetComponent<UIGoodsItemRenderer>();
		// A single ResourceValue is reused for every commit and overwritten field by field.
		val = new ResourceValue ();
	}

	private void OnClickItem(string type,object data){
		// Only the clickGoodsItem event with data opens the item display.
		if(type == "clickGoodsItem" && data != null) {
			UIGoodsItemRenderer.ShowItem(data);
		}
	}

	/// <summary>
	/// 数据变化
	/// </summary>
	protected override void CommitData(){
		voData = (ItemValue)mData;
		// A null or non-ItemValue-derived value hides the icon; a commit before Start has no val
		// yet and also takes this branch.
		if(val != null && voData != null) {
			val.bid = voData.type;
			val.num = voData.count;
			val.id = voData.id;
			if(itemRenderer != null){
				itemRenderer.gameObject.SetActive(true);
				itemRenderer.Data = val.ToValueByBID();
				itemRenderer.eventHandler = this.OnClickItem;
			}
		}else{
			itemRenderer.gameObject.SetActive(false);
		}
	}
}
