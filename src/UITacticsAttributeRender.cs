/*
 * Renders one tactics attribute line: the label shows the attribute's display name and value,
 * coloured by whether it changed, with an up or down arrow placed beside the text when the change
 * is non-zero.
 */
using UnityEngine;

public class UITacticsAttributeRender : UIItemRenderer {

    protected UILabel mAttribute;
    protected UISprite mArrow;

    protected override void Start() {
        mAttribute = UnityHelper.GetLabel(transform, "Label");
        mArrow = UnityHelper.GetSprite(transform, "Sprite");

        base.Start();
    }

    protected override void CommitData() {
        TacticsAttributeValue v = mData as TacticsAttributeValue;
        if(v != null) {
            XmlNumericBaseCell cell = XmlModel.Get<XmlNumericBaseCell>(v.type);
            if(cell == null) {
                return;
            }
            if(v.change != 0) {
                string arrowName = v.change > 0 ? "up_arrow" : "down_arrow";
                string breviary = v.change > 0 ? ":[00ff00]+" : ":[ff0000]+";
                // With num_type 2 the raw value is shown with a percent sign; other types use the
                // "0" format, with no decimals.
                string attriValue = cell.num_type == 2 ? v.value.ToString() + "%" : v.value.ToString("0");
                mArrow.gameObject.SetActive(true);
                mArrow.spriteName = arrowName;
                mAttribute.text = cell.display_st + breviary + attriValue;
                Vector3 arrowPos = mArrow.transform.localPosition;
                // Arrow x is half the label width, read after the text is set so the width matches
                // the new text.
                arrowPos.x = mAttribute.width / 2f;
                mArrow.transform.localPosition = arrowPos;
            }
            else {
                string attriValue = cell.num_type == 2 ? v.value.ToString() + "%" : v.value.ToString("0");
                mArrow.gameObject.SetActive(false);
                mAttribute.text = cell.display_st + ":[ffff00]+" + attriValue;
            }
        }
    }
}
