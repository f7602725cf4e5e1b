/*
 * Draws a sellable stone row with a price taken from sell_num and a checkbox bound to the row's
 * selection flag. Its data is a StoneCheckValue that wraps the stone in .stone, so every lookup
 * goes through value.stone. Checkbox changes are written back into that wrapper and then reported
 * as "Change", so the owner can react to the new selection.
 */
using System;
using PMTools.Event;

public class UITacticsStoneSellRender : UIItemRenderer
{
	private UILabel mName;
	private UILabel mLevel;
	private UILabel mQuality;
	private UILabel mAttribute1;
	private UILabel mAttribute2;
	private UITacticsStoneIconRender mRender;
	private UILabel mPrice;
	private UIToggle mCheckBox;
	protected override void Start()
	{
		mName = UnityHelper.GetLabel(transform, "Name");
		mLevel = UnityHelper.GetLabel(transform, "Level/Label");
		mQuality = UnityHelper.GetLabel(transform, "Quality/Label");
		mAttribute1 = UnityHelper.GetLabel(transform, "Attribute/Label1");
		mAttribute2 = UnityHelper.GetLabel(transform, "Attribute/Label2");
		mPrice = UnityHelper.GetLabel(transform, "Price");
		mRender = UnityHelper.Get<UITacticsStoneIconRender>(transform, "Item");
		mCheckBox = UnityHelper.Get<UIToggle>(transform, "CheckBox");

		EventDelegate.Add(mCheckBox.onChange, OnChange);
		base.Start();
	}

	protected override void CommitData()
	{
		StoneCheckValue value = mData as StoneCheckValue;
		if ( value != null )
		{
			XmlFushi stone = XmlModel.Get<XmlFushi>(value.stone.item_id);
			if ( stone == null )
			{
				return;
			}
			mRender.Data = value.stone;
			mName.text = stone.name;
			mName.color = ColorConfig.GetColor(stone.quality);
			mLevel.text = "+" + value.stone.level;
			mQuality.text = stone.quality.ToString();
			mPrice.text = stone.sell_num.ToString();
			// The checkbox is set from the wrapper, so the stored flag decides what a redraw
			// shows, not the widget's previous state.
			mCheckBox.value = value.isSelected;
			mAttribute1.text = string.Empty;
			mAttribute2.text = string.Empty;
			for ( int i = 0; i < value.stone.wash_add.Length; ++i )
			{
				XmlNumericBaseCell att = XmlModel.Get<XmlNumericBaseCell>(value.stone.wash_add[i].type);
				if ( att == null )
				{
					continue;
				}
				UILabel label = i < 3 ? mAttribute1 : mAttribute2;
				if ( label.text != string.Empty )
				{
					label.text += "\n";
				}
				float amount = value.stone.wash_add[i].value / value.stone.wash_add[i].cu;
				label.text += att.display + ": +" + amount;  
				if ( att.num_type == 2 )
				{
					label.text += "%";
				}
			}
		}
	}

	private void OnChange() 
	{
		// This is a direct cast, unlike the as-casts elsewhere: null gets through to the check
		// below, but data of any other type throws here.
		StoneCheckValue value = (StoneCheckValue)mData;
		if ( value != null )
		{
			// Keeping the flag on the data object lets the selection survive the next CommitData
			// of this row.
			value.isSelected = mCheckBox.value;
		}

		if(eventHandler != null)
		{
			// The event is raised even when mData is null.
			eventHandler("Change", mData);
		}
	}
}
