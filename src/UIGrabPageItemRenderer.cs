/*
 * One page of the grab map. Start builds nine mountain renderers under a grid. CommitData gives
 * them the first nine guilds of a List<FamilyDragonInfValue> and hides the rest. Mountain clicks
 * arrive at Event and are passed up as "Open_snatch_win" with the guild.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGrabPageItemRenderer : UIItemRenderer {


	private UIGrid mGrid;
	
	private List<UIMountainsItemRenderer> mRenderList;
	
	protected override void Start ()
	{
		mGrid = UnityHelper.Get<UIGrid>(transform,"Grid");
		mRenderList = new List<UIMountainsItemRenderer>();
		
		GameObject prefab = AssetManager.LoadAtModule("MountainsItemRenderer","GrabPearl");
		
		// The count is fixed at nine, so a page given more guilds shows only the first nine.
		for(int i = 0 ;i < 9;i++)
		{
			GameObject mountain = Instantiate(prefab) as GameObject;
			mountain.transform.parent = mGrid.transform;
			mountain.transform.localScale = Vector3.one;
			mountain.transform.localPosition = Vector3.zero;
			UIMountainsItemRenderer item = mountain.GetComponent<UIMountainsItemRenderer>();
			item.eventHandler = Event;
			mRenderList.Add(item);
		}
		
		base.Start();
	}
	
	
	
	protected override void CommitData()
	{
		if (mData != null) {
			List<FamilyDragonInfValue> guilds = mData as List<FamilyDragonInfValue>;
			for(int i = 0;i < mRenderList.Count;i++)
			{
				if(guilds.Count > i)
				{
					mRenderList[i].gameObject.SetActive(true);
					mRenderList[i].Data = guilds[i];
				}
				else
				{
					mRenderList[i].gameObject.SetActive(false);
				}

			}
			
			// Ask the grid to lay out again after mountains are shown or hidden.
			mGrid.repositionNow = true;
		}
		
	}
	
	private void Event(string type, object data)
	{
		switch (type) {
		case "Open_snatch_win":
			eventHandler.Invoke("Open_snatch_win", data);
			break;
		}
	}
	
}
