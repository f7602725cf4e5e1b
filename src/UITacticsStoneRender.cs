/*
 * Renders one stone row for browsing: its name tinted by quality, its +level, its quality number,
 * a flag when suit is nonzero, and up to two columns of wash attributes. Start finds the widgets
 * by child path and wires Identify and Smelt. Each button raises a named event carrying the row's
 * own mData, and the identify or smelt screen itself is left to whoever set eventHandler.
 */
using System;
using UnityEngine;
using PMTools.Event;

public class UITacticsStoneRender : UIItemRenderer
{
	private UILabel mName;
	private UILabel mLevel;
	private UILabel mQuality;
	private UILabel mAttribute1;
	private UILabel mAttribute2;
	private GameObject mFlag;
	private UITacticsStoneIconRender mRender;

	protected override void Start()
	{
		mName = UnityHelper.GetLabel(transform, "Name");
		mLevel = UnityHelper.GetLabel(transform, "Level/Label");
		mQuality = UnityHelper.GetLabel(transform, "Quality/Label");
		mAttribute1 = UnityHelper.GetLabel(transform, "Attribute/Label1");
		mAttribute2 = UnityHelper.GetLabel(transform, "Attribute/Label2");
		mFlag = UnityHelper.GetObject(transform, "Flag");
		mRender = UnityHelper.Get<UITacticsStoneIconRender>(transform, "Item");

		UIButton btnIdentify = UnityHelper.GetButton(transform, "Identify");
		UIButton btnSmelt = UnityHelper.GetButton(transform, "Smelt");

		EventDelegate.Add(btnIdentify.onClick, OnClickIdentify);
		EventDelegate.Add(btnSmelt.onClick, OnClickSmelt);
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
			// Everything below runs only when item_id resolves in XmlFushi; otherwise the row
			// keeps whatever it showed before.
			mRender.Data = value;
			mName.text = stone.name;
			mName.color = ColorConfig.GetColor(stone.quality);
			mLevel.text = "+" + value.level;
			mQuality.text = stone.quality.ToString();
			mFlag.SetActive(value.suit != 0);
			mAttribute1.text = string.Empty;
			mAttribute2.text = string.Empty;
			for ( int i = 0; i < value.wash_add.Length; ++i )
			{
				XmlNumericBaseCell att = XmlModel.Get<XmlNumericBaseCell>(value.wash_add[i].type);
				if ( att == null )
				{
					continue;
				}
				UILabel label = i < 3 ? mAttribute1 : mAttribute2;
				// A newline goes only between entries, so a label holding a single attribute has
				// no leading blank line.
				if ( label.text != string.Empty )
				{
					label.text += "\n";
				}
				float amount = value.wash_add[i].value / value.wash_add[i].cu;
				label.text += att.display + ": +" + amount;  
				// Attributes with num_type 2 get a trailing percent sign, so a value of 5 reads
				// "+5%" rather than "+5".
				if ( att.num_type == 2 )
				{
					label.text += "%";
				}
			}
		}
	}

	private void OnClickIdentify()
	{
		if ( eventHandler != null )
		{
			eventHandler("ShowIdentifyStone", mData);
		}
	}

	/// <summary>
	/// Raised with this row's StoneValue, the same type UITacticsStoneSmelt.CommitData takes as its
	/// main stone.
	/// </summary>
	private void OnClickSmelt()
	{
		if ( eventHandler != null )
		{
			eventHandler("ShowSmeltStone", mData);
		}
	}
}
