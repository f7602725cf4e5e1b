/*
 * Runs the stone smelting panel. The main stone comes in through mData, and two more stones fill
 * the side slots, either picked one at a time from a list popup or filled automatically. Clicking
 * a slot hides the panel, asks TacticsModel.GetSmeltStones for candidates matching the main
 * stone's minor_type and suit, and opens the popup. The popup's "PutOnStone" answer comes back to
 * OnTypeEvent and fills the slot remembered in mSelected. Smelting needs both slots filled, plays
 * three ghost animations, and sends all three stones to handler only after the main animation
 * finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using PMTools.Event;

public class UITacticsStoneSmelt : UIScriptBehaviour
{
	/// <summary>
	/// Receives an ASObject with item1 holding the main stone and item2 and item3 holding the two
	/// slot stones, built when the main smelt animation ends.
	/// </summary>
	public EventHandler handler;

	private UITacticsStoneIconRender mIconRender;
	private UITacticsStoneIconRender mIconRender1;
	private UITacticsStoneIconRender mIconRender2;

	/// <summary>
	/// Every animation started by ShowAnimation is kept here so that OnClickClose can destroy the
	/// ones still playing.
	/// </summary>
	private List<GameObject> mAnimations;
	private UITacticsListPopup mListPopup;
	/// <summary>
	/// Set while the smelt animations run, and cleared by the main animation's callback or by
	/// OnClickClose; a second smelt click is ignored while it is set.
	/// </summary>
	private bool mIsSmelting;
	private string mSelected;

	private TacticsModel mModel;

	protected override void Start()
	{
		GameObject go1 = UnityHelper.GetObject(transform, "ItemFrame1");
		GameObject go2 = UnityHelper.GetObject(transform, "ItemFrame2");

		mIconRender = UnityHelper.Get<UITacticsStoneIconRender>(transform, "IconRender");
		mIconRender1 = UnityHelper.Get<UITacticsStoneIconRender>(go1, "IconRender");
		mIconRender2 = UnityHelper.Get<UITacticsStoneIconRender>(go2, "IconRender");

		UIButton btnAutoPut = UnityHelper.GetButton(transform, "AutoPutOn");
		UIButton btnSmelt = UnityHelper.GetButton(transform, "Smelt");
		UIButton btnClose = UnityHelper.GetButton(transform, "Close");

		UIEventListener.Get(go1).onClick = OnClickItem;
		UIEventListener.Get(go2).onClick = OnClickItem;

		EventDelegate.Add(btnAutoPut.onClick, OnClickAutoPut);
		EventDelegate.Add(btnSmelt.onClick, OnClickSmelt);
		EventDelegate.Add(btnClose.onClick, OnClickClose);

		mModel = ModelManager.GetModel<TacticsModel>();
		base.Start();
	}

	protected override void CommitData()
	{
		StoneValue value = mData as StoneValue;
		if ( value != null )
		{
			XmlFushi stone = XmlModel.Get<XmlFushi>(value.item_id);
			if ( stone == null )
			{
				return;
			}
			mIconRender.Data = value;

			// A new main stone empties both slots, so OnClickSmelt refuses to run until two stones
			// are chosen again.
			mIconRender1.Data = null;
			mIconRender1.gameObject.SetActive(false);

			mIconRender2.Data = null;
			mIconRender2.gameObject.SetActive(false);
		}
	}

	private void ShowListPopup(ListCollection data)
	{
		// The popup is parented beside this panel, not under it, because OnClickItem deactivates
		// this panel while the popup is open, and a child would be hidden along with it.
		GameObject prefab = AssetManager.LoadAtModule("TacticsListPopup", "Tactics");
		GameObject go = Instantiate(prefab) as GameObject;

		go.transform.parent = transform.parent;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;

		mListPopup = go.GetComponent<UITacticsListPopup>();
		mListPopup.type = UITacticsListPopup.Type.Stone2;
		mListPopup.handler = OnTypeEvent;
		mListPopup.Data = data;
	}

	private void ShowAnimation(Transform parent, EventDelegate.Callback onFinish = null)
	{
		if ( mAnimations == null )
		{
			mAnimations = new List<GameObject>();
		}

		UIAnimation anima = EffectManager.Show("GhostEffects", "ghost_move_", parent);
		anima.destroyOnFinish = true;
		anima.loop = false;
		anima.depth = 10;
		anima.width = 100;
		anima.height = 100;
		anima.framerate = 10;
		anima.onFinished = onFinish;
		anima.Play();
		mAnimations.Add(anima.gameObject);
	}
	
	private void CloseListPopup()
	{
		if ( mListPopup != null )
		{
			Destroy(mListPopup.gameObject);
			mListPopup = null;
		}
	}

	private void OnTypeEvent(string type, object data)
	{
		switch( type )
		{
		case "PutOnStone":
		{
			gameObject.SetActive(true);
			CloseListPopup();

			StoneValue value = data as StoneValue;
			// mSelected holds the name of the clicked frame; any name other than "ItemFrame1" fills
			// the second slot.
			UITacticsStoneIconRender render = mSelected == "ItemFrame1" ? mIconRender1 : mIconRender2;
			render.gameObject.SetActive(true);
			render.Data = value;
		}
		break;
		case "ClosePopup":
		{
			gameObject.SetActive(true);
			CloseListPopup();
		}
		break;
		}
	}

	private void OnClickItem(GameObject go)
	{
		// The clicked frame's name is stored so that OnTypeEvent can pick the target slot when the
		// popup answers.
		mSelected = go.name;
		StoneValue data = mData as StoneValue;
		StoneValue data1 = mIconRender1.Data as StoneValue;
		StoneValue data2 = mIconRender2.Data as StoneValue;

		XmlFushi stone = XmlModel.Get<XmlFushi>(data.item_id);

		gameObject.SetActive(false);
		List<int> ids = new List<int>(){ data.etid };
		if(data1 != null)
		{
			ids.Add(data1.etid);
		}
		if(data2 != null)
		{
			ids.Add(data2.etid);
		}

		ShowListPopup(mModel.GetSmeltStones(ids, stone.minor_type, stone.suit));
	}

	private void OnClickAutoPut()
	{
		StoneValue data = mData as StoneValue;
		StoneValue data1 = mIconRender1.Data as StoneValue;
		StoneValue data2 = mIconRender2.Data as StoneValue;
		
		XmlFushi stone = XmlModel.Get<XmlFushi>(data.item_id);

		// The main stone's etid always comes first. With both slots filled the list holds 3 ids,
		// and auto fill stops below because nothing is left to fill.
		List<int> ids = new List<int>(){ data.etid };
		
		if(data1 != null)
		{
			ids.Add(data1.etid);
		}
		if(data2 != null)
		{
			ids.Add(data2.etid);
		}

		// 合成的符石已满
		if ( ids.Count >= 3 )
		{
			return;
		}

		ListCollection smelts = mModel.GetSmeltStones(ids, stone.minor_type, stone.suit);
		if ( smelts.Count == 0 )
		{
			LabelAlert.Show("没有更多相同符石可熔炼", null);
			return;
		}

		// Candidates are used from the front: with both slots empty and one candidate, only slot 1
		// is filled. The RemoveAt keeps slot 2 from receiving the same stone.
		if ( data1 == null && smelts.Count > 0 )
		{
			mIconRender1.Data = smelts[0];
			mIconRender1.gameObject.SetActive(true);
			smelts.RemoveAt(0);
		}
		if ( data2 == null && smelts.Count > 0 )
		{
			mIconRender2.Data = smelts[0];
			mIconRender2.gameObject.SetActive(true);
			smelts.RemoveAt(0);
		}
	}

	private void OnClickSmelt()
	{
		// Both side slots must hold a stone; the third stone is the main one in mData.
		if ( mIconRender1.Data == null || mIconRender2.Data == null )
		{
			LabelAlert.Show("请填满3个需要熔炼的符石", null);
			return;
		}

		if(mIsSmelting)
			return;

		mIsSmelting = true;

		// play animation
		ShowAnimation(mIconRender1.transform);
		ShowAnimation(mIconRender2.transform);
		// Only the main icon's animation carries the callback, so the request goes out once, after
		// that effect finishes, and only then is mIsSmelting cleared.
		ShowAnimation(mIconRender.transform, () =>
		              {
			          		mIsSmelting = false;
			            
			           		ASObject value = new ASObject();
			           		value["item1"] = mData;
			           		value["item2"] = mIconRender1.Data;
			           		value["item3"] = mIconRender2.Data;
			           		if ( handler != null )
			           		{
			           			handler(value);
			           		}
		              });
	}

	private void OnClickClose()
	{
		// Clears the flag so that a new smelt is accepted when the panel is shown again, and
		// destroys every tracked animation object.
		mIsSmelting = false;
		gameObject.SetActive(false);
		if(mAnimations == null)
			return;

		for( int i=0; i<mAnimations.Count; ++i )
		{
			Destroy(mAnimations[i]);
		}
	}
}
