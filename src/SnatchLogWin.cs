/*
 * Popup listing grab log entries with SnatchLogItemRenderer rows. Each time data is committed, it
 * fills the list and resets the scroll panel's position and clip offset. The close button hides
 * it.
 */
using UnityEngine;

public class SnatchLogWin : UIItemRenderer {
	
	private UIButton mCloseBtn;

	
	private UIPanel mPanel;
	
	private UIListContent mList;
	
	protected override void Start () 
	{

		Transform from = UnityHelper.Get<Transform> (transform, "From");
		mCloseBtn = UnityHelper.GetButton (from, "CloseBtn");

		mPanel = UnityHelper.Get<UIPanel> (from,"Canvas/ScrollView");
		mList = UnityHelper.Get<UIListContent>(mPanel,"ListContent");
		mList.ItemRenderer = AssetManager.LoadAtModule("SnatchLogItemRenderer","GrabPearl");

		base.Start ();
		
		EventDelegate.Add (mCloseBtn.onClick, OnClose);
	}
	
	protected override void CommitData()
	{
		if (mData != null) {	
			mList.DataProvider = mData as ListCollection;	
			// Position and clip offset are reset together, so a reopened log starts from the same
			// place rather than where the last scroll left it.
			mPanel.transform.localPosition = new Vector3(-260,209,0);
			Vector2 offset = mPanel.clipOffset;
			offset.y = 0;
			mPanel.clipOffset = offset;
		}
	}
	
	
	private void OnClose()
	{
		this.gameObject.SetActive (false);
	}
}
