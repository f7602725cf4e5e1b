/*
 * Scrolling list of meeting entries: CommitData resets the scroll position and hands a
 * ListCollection to a UIListLayout that renders each item with ExploreMeetRender. Back and Close
 * both hide the panel.
 */
using System;
using UnityEngine;

public class UIExploreMeeting : UIScriptBehaviour
{
	protected override void Start()
	{
		this.mScrollView = UnityHelper.Get<UIScrollView>(base.transform, "ScrollView");
		this.mLayout = UnityHelper.Get<UIListLayout>(this.mScrollView, "Layout");
		this.mLayout.ItemRenderer = AssetManager.LoadAtModule("ExploreMeetRender", "Explore");
		// The delegate is copied into the layout during Start, so a handler assigned to onTrigger
		// after Start does not reach the items' events.
		this.mLayout.EventHandler = this.onTrigger;
		UIButton backButton = UnityHelper.GetButton(base.transform, "Back");
		UIButton closeButton = UnityHelper.GetButton(base.transform, "Close");
		EventDelegate.Add(backButton.onClick, new EventDelegate.Callback(this.OnClickClose));
		EventDelegate.Add(closeButton.onClick, new EventDelegate.Callback(this.OnClickClose));
		base.Start();
	}

	protected override void CommitData()
	{
		this.mScrollView.ResetPosition();
		this.mLayout.DataProvider = (this.mData as ListCollection);
	}

	private void OnClickClose()
	{
		base.gameObject.SetActive(false);
	}

	public TypeEventHandler onTrigger;

	private UIScrollView mScrollView;

	private UIListLayout mLayout;
}
