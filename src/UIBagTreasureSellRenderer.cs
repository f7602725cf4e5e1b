using UnityEngine;

/// <summary>
/// A treasure row of the bag's sell list: frame, icon, name and level of a TreasureValue. A click
/// hands "Select" and the treasure to eventHandler.
/// </summary>
public class UIBagTreasureSellRenderer : UIItemRenderer
{
    private UISprite mFrame;
    private UISprite mIcon;
    private UILabel mName;
    private UILabel mLevel;

    protected override void Start()
    {
        mFrame = UnityHelper.GetSprite(transform, "Frame");
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mName = UnityHelper.GetLabel(transform, "Name");
        mLevel = UnityHelper.GetLabel(transform, "Level");
        base.Start();
    }

    protected override void CommitData()
    {
        TreasureValue treasure = mData as TreasureValue;
        if (treasure == null)
        {
            return;
        }
        XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure>(treasure.item_id);
        mFrame.spriteName = "item_frame_" + xmlTreasure.quality;
        mIcon.spriteName = xmlTreasure.head_icon;
        mName.text = xmlTreasure.name;
        mLevel.text = "Lv." + treasure.level;
    }

    private void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler("Select", mData);
        }
    }
}
