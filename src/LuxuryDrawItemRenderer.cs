/*
 * Fills one prize slot in the luxury draw grid. Start places a shared goods icon inside the slot
 * and finds its overlay sprite; CommitData shows the item and sets the overlay from the
 * ResourceValue's tid, which the draw animation uses as its highlight flag.
 */
using UnityEngine;

public class LuxuryDrawItemRenderer : UIItemRenderer {

	private UIGoodsItemRenderer mItemRender;
	private UISprite mOverLay;

	protected override void Start () {

		GameObject temp = AssetManager.LoadAtControls("GoodsItemRenderer");
		GameObject go = Instantiate (temp) as GameObject; 
		go.transform.parent = this.gameObject.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		mItemRender = go.GetComponent<UIGoodsItemRenderer>();
		mItemRender.eventHandler = OnClick;

		// 加个叠加的遮罩表示已经出现的奖励
		mOverLay = UnityHelper.GetSprite (this.transform, "OverLay");
		mOverLay.gameObject.SetActive (false);
		base.Start ();
	}
	// 点击incon显示tips
	void OnClick (string type, object data)
	{		
		// Item tips open only when the icon holds data.
		if (data != null) {
			UIGoodsItemRenderer.ShowItem(data);
		}
	}
	
	protected override void CommitData ()
	{
		base.CommitData ();
		if (Data != null) {
			ResourceValue resourceValue = (ResourceValue)Data;
			mItemRender.Data = resourceValue.ToValue ();
			// tid 0 leaves the slot clear, whether lit or idle; any other value darkens it.
			if (resourceValue.tid == 0) {
				mOverLay.gameObject.SetActive (false);
			} else {
				mOverLay.gameObject.SetActive (true);
			}
		}
	}
}
