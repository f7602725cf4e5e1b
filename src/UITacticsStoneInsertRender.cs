/*
 * List row for picking a stone to insert. It shows icon, name, level, quality and washed
 * attributes split across two labels. The Insert button appears only for stones whose suit is 0;
 * otherwise a tip shows instead. Pressing Insert sends "DoInsertStone" with the stone data.
 */
using System;
using UnityEngine;

public class UITacticsStoneInsertRender : UIItemRenderer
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

    #region IScriptBehaviour Methods
    protected override void CommitData()
    {
        StoneValue value = mData as StoneValue;
        if (value != null)
        {
            XmlFushi xml = XmlModel.Get<XmlFushi>(value.item_id);
            if (xml == null) { return; }

            mRender.Data = value;
            mName.text = xml.name;
            mName.color = ColorConfig.GetColor(xml.quality);
            mLevel.text = "+" + value.level;
            mQuality.text = xml.quality.ToString();

            // For any suit value exactly one of the button and the tip is visible.
            mInsert.gameObject.SetActive(value.suit == 0);
            mInsertTips.gameObject.SetActive(value.suit != 0);
            // Both labels are cleared first because the loop below appends to them rather than
            // assigning.
            mAttribute1.text = string.Empty;
            mAttribute2.text = string.Empty;
            for (int i = 0; i < value.wash_add.Length; i++)
            {
                XmlNumericBaseCell xmlNumericBase = XmlModel.Get<XmlNumericBaseCell>(value.wash_add[i].type);
		        if (xmlNumericBase == null) { continue; }

                // The first three wash entries go to the first label and the rest to the second;
                // an entry skipped for an unknown type still uses up one of those three slots.
                UILabel label = (i < 3) ? mAttribute1 : mAttribute2;
                if (label.text != string.Empty) { label.text += "\n"; }

                // Shown as value / cu after the attribute name, with a % suffix when num_type is
                // 2.
                float amount = value.wash_add[i].value / value.wash_add[i].cu;
                label.text += xmlNumericBase.display +": +"+ amount;
                if (xmlNumericBase.num_type == 2)
                {
                    label.text += "%";
                }
            }
        }
    }
    #endregion
    private void OnClickInsert()
    {
        if (eventHandler != null)
        {
            eventHandler("DoInsertStone", mData);
        }
    }
}
