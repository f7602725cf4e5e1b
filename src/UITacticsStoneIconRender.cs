/*
 * Item renderer for a stone. It looks the stone up in XmlFushi and shows its icon with quality
 * colour and border, plus the name when a Name child exists. Clicks go to eventHandler as "Click"
 * with the stone data.
 */
using UnityEngine;

public class UITacticsStoneIconRender : UIItemRenderer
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

        // Without a Name child, mName stays null and CommitData returns after setting the sprites.
        if (transform.Find("Name") != null)
        {
            mName = UnityHelper.GetLabel(transform, "Name");
        }

        base.Start();
    }

    protected override void CommitData()
    {
        StoneValue value = mData as StoneValue;
        if (value != null)
        {
            XmlFushi xml = XmlModel.Get<XmlFushi>(value.item_id);
            if (xml == null) { return; }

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
