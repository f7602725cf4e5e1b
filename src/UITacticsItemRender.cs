/*
 * List row for one formation. It shows the icon with its quality frame, the coloured name, level,
 * quality number and description, plus an Insert button. Pressing Insert sends "AddAbsorption"
 * with the row's data to eventHandler, which the owning list sets.
 */
using UnityEngine;

public class UITacticsItemRender : UIItemRenderer
{
    private UISprite mItemColor;
    private UISprite mItemIcon;
    private UISprite mItemBorder;
    private UILabel mName;
    private UILabel mLevel;
    private UILabel mQuality;
    private UILabel mDescription;

    protected override void Start()
    {
        mItemColor = UnityHelper.GetSprite(transform, "Item/Color");
        mItemIcon = UnityHelper.GetSprite(transform, "Item/Icon");
        mItemBorder = UnityHelper.GetSprite(transform, "Item/Border");
        mName = UnityHelper.GetLabel(transform, "Name");
        mLevel = UnityHelper.GetLabel(transform, "Level/Label");
        mQuality = UnityHelper.GetLabel(transform, "Quality/Label");
        mDescription = UnityHelper.GetLabel(transform, "Description/Label");

        UIButton button = UnityHelper.GetButton(transform, "Insert");
        EventDelegate.Add(button.onClick, OnClickInsert);

        base.Start();
    }

    #region IScriptBehaviour Methods
    protected override void CommitData()
    {
        TacticsValue value = mData as TacticsValue;
        if (value != null)
        {
            XmlFormation xml = XmlModel.Get<XmlFormation>(value.fid);
            // An unknown formation id returns here, leaving the row showing whatever it displayed
            // before.
            if (xml == null) { return; }

            mItemColor.spriteName = "frame_color_" + xml.quality;
            mItemIcon.spriteName = xml.head_icon;
            mItemBorder.spriteName = "item_frame_" + xml.quality;
            mName.text = xml.name;
            mName.color = ColorConfig.GetColor(xml.quality);
            // Level comes from the player's value, while every other field comes from the static
            // XML record.
            mLevel.text = value.level.ToString();
            mQuality.text = xml.quality.ToString();
            mDescription.text = xml.desc;
        }
    }
    #endregion

    private void OnClickInsert()
    {
        if (eventHandler != null)
        {
            eventHandler("AddAbsorption", mData);
        }
    }
}
