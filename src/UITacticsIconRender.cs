/*
 * Item renderer that shows a formation's icon framed by colour and border sprites chosen by
 * quality, with an optional name label. Clicks are forwarded to eventHandler as "Click" with the
 * item's data.
 */
using UnityEngine;

public class UITacticsIconRender : UIItemRenderer
{
    private UISprite mColor;

    private UISprite mIcon;

    private UISprite mBorder;

    private UILabel mName;

    protected override void Start()
    {
        mColor = UnityHelper.GetSprite(transform, "Color");
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mBorder = UnityHelper.GetSprite(transform, "Border");

        // Name is optional in the prefab; mName stays null when the child is missing, and
        // CommitData then stops after the sprites.
        if (transform.Find("Name") != null)
        {
            mName = UnityHelper.GetLabel(transform, "Name");
        }

        base.Start();
    }

    protected override void CommitData()
    {
        TacticsValue value = mData as TacticsValue;
        if (value != null)
        {
            XmlFormation xml = XmlModel.Get<XmlFormation>(value.fid);
            if (xml == null) { return; }

            // Sprite names follow the quality number, so quality 3 gives frame_color_3 and
            // item_frame_3.
            mColor.spriteName = "frame_color_" + xml.quality;
            mIcon.spriteName = xml.head_icon;
            mBorder.spriteName = "item_frame_" + xml.quality;

            if (mName == null) { return; }

            mName.text = xml.name;
            mName.color = ColorConfig.GetColor(xml.quality);
        }
    }

    void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler("Click", mData);
        }
    }
}
