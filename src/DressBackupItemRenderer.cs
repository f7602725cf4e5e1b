/*
 * List row for a spare dress. CommitData fills the icon, frame, name and stats from the XmlDress
 * record. Clicks are forwarded to the owner's eventHandler with the row's data: "SetupDress" from
 * the button and "ShowDress" from the icon.
 */
using UnityEngine;

public class DressBackupItemRenderer : UIItemRenderer
{
    private UISprite mColor;
    private UISprite mBorder;
    private UISprite mIcon;
    private UILabel mName;
    private UILabel mQualification;
    private UILabel mQuality;
    private UILabel mAttribute;
    private UIButton mSetup;

    protected override void Start()
    {
        mColor = UnityHelper.GetSprite(transform, "Item/Color");
        mBorder = UnityHelper.GetSprite(transform, "Item/Border");
        mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
        mName = UnityHelper.GetLabel(transform, "Name");
        mQualification = UnityHelper.GetLabel(transform, "Qualification/Label");
        mQuality = UnityHelper.GetLabel(transform, "Quality/Label");
        mAttribute = UnityHelper.GetLabel(transform, "Attribute/Label");
        mSetup = UnityHelper.GetButton(transform, "Setup");
        EventDelegate.Add(mSetup.onClick, OnClickSetup);
        UIEventListener.Get(mIcon.gameObject).onClick = OnClickDress;
        base.Start();
    }

    private void OnClickSetup()
    {
        // Nothing happens while no eventHandler is assigned.
        if (eventHandler != null)
        {
            eventHandler("SetupDress", mData);
        }
    }

    private void OnClickDress(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler("ShowDress", mData);
        }
    }

    protected override void CommitData()
    {
        // Data that is not an EquipDressValue, or whose item_id has no XmlDress record, leaves the
        // row showing whatever it showed before.
        var dress = mData as EquipDressValue;

        if (dress != null)
        {
            var xmlDress = XmlModel.Get<XmlDress>(dress.item_id);

            if (xmlDress == null)
            {
                return;
            }

            // Sprite names are built from quality, so quality 3 selects "frame_color_3" and
            // "item_frame_3".
            mColor.spriteName = "frame_color_" + xmlDress.quality;
            mBorder.spriteName = "item_frame_" + xmlDress.quality;
            mIcon.spriteName = xmlDress.head_icon;
            mName.text = xmlDress.name;
            mQualification.text = xmlDress.qualifications.ToString();
            mQuality.text = xmlDress.quality.ToString();
            mAttribute.text = EquipHelper.GetDressAttributeString(dress);
        }
    }
}
