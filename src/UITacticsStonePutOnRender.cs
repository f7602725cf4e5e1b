/*
 * Shows one stone in a list row: its name tinted by quality, its +level, its quality number and
 * its wash attributes, and lets the player pick it with the Insert button. Start finds the child
 * widgets by path and wires the button. CommitData redraws the row from a StoneValue.
 * OnClickInsert hands that same data back to whoever set eventHandler.
 */
using System;
using PMTools.Event;

public class UITacticsStonePutOnRender : UIItemRenderer
{
	private UILabel mName;
	private UILabel mLevel;
	private UILabel mQuality;
	private UILabel mAttribute1;
	private UILabel mAttribute2;
	private UITacticsStoneIconRender mRender;

	private UILabel mInsertTips;
	private UIButton mInsert;

	protected override void Start()
	{
		mName = UnityHelper.GetLabel(transform, "Name");
		mLevel = UnityHelper.GetLabel(transform, "Level/Label");
		mQuality = UnityHelper.GetLabel(transform, "Quality/Label");

		mInsertTips = UnityHelper.GetLabel(transform, "InsertTips");
		mAttribute1 = UnityHelper.GetLabel(transform, "Attribute/Label1");
		mAttribute2 = UnityHelper.GetLabel(transform, "Attribute/Label2");
		mRender = UnityHelper.Get<UITacticsStoneIconRender>(transform, "Item");

		mInsert = UnityHelper.GetButton(transform, "Insert");

		EventDelegate.Add(mInsert.onClick, OnClickInsert);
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
			mRender.Data = value;
			mName.text = stone.name;
			mName.color = ColorConfig.GetColor(stone.quality);
			mLevel.text = "+" + value.level;
			mQuality.text = stone.quality.ToString();

			// Exactly one of the two is visible: a stone whose suit is 0 shows Insert, and any
			// other value shows the tips label instead.
			mInsert.gameObject.SetActive(value.suit == 0);
			mInsertTips.gameObject.SetActive(value.suit != 0);

			// Both labels are cleared first because the loop below appends to them; without this,
			// a second commit would stack lines onto the old ones.
			mAttribute1.text = string.Empty;
			mAttribute2.text = string.Empty;
			for ( int i = 0; i < value.wash_add.Length; ++i )
			{
				XmlNumericBaseCell att = XmlModel.Get<XmlNumericBaseCell>(value.wash_add[i].type);
				if ( att == null )
				{
					continue;
				}
				// The split follows array position, not shown lines: with five entries, indices 0
				// to 2 go to the first label and 3 to 4 to the second, even when an earlier entry
				// was skipped.
				UILabel label = i < 3 ? mAttribute1 : mAttribute2;
				if ( label.text != string.Empty )
				{
					label.text += "\n";
				}
				float amount = value.wash_add[i].value / value.wash_add[i].cu;
				label.text += att.display + ": +" + amount;  
				if ( att.num_type == 2 )
				{
					label.text += "%";
				}
			}
		}
	}

	private void OnClickInsert()
	{
		if ( eventHandler != null )
		{
			eventHandler("PutOnStone", mData);
		}
	}
}
