using UnityEngine;

/// <summary>
/// One smelt slot, also a row of the smelt picker: a hero (HeroValue), a backup equipment
/// (CopyEquipValue) or a treasure (TreasureValue), shown by its frame, icon and name; an empty slot
/// shows its "+" sign. A click hands "Change" and the item to eventHandler, when there is one.
/// </summary>
public class DragonMaterial : UIItemRenderer
{
    private UISprite mFrame;
    private UISprite mIcon;
    private UILabel mName;
    private GameObject mAdd;

    protected override void Start()
    {
        mFrame = UnityHelper.GetSprite(transform, "Frame");
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mName = UnityHelper.GetLabel(transform, "Name");
        mAdd = UnityHelper.GetObject(transform, "Add");
        base.Start();
    }

    public void SetData(object data)
    {
        Data = data;
    }

    protected override void CommitData()
    {
        int quality = 0;
        string icon = string.Empty;
        string name = string.Empty;
        if (mData is HeroValue)
        {
            XmlHero xmlHero = XmlModel.Get<XmlHero>((mData as HeroValue).hero_id);
            quality = xmlHero.quality;
            icon = xmlHero.head_icon;
            name = xmlHero.name;
        }
        else if (mData is CopyEquipValue)
        {
            XmlItemArm xmlArm = XmlModel.Get<XmlItemArm>((mData as CopyEquipValue).item_id);
            quality = xmlArm.quality;
            icon = xmlArm.head_icon;
            name = xmlArm.name;
        }
        else if (mData is TreasureValue)
        {
            XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure>((mData as TreasureValue).item_id);
            quality = xmlTreasure.quality;
            icon = xmlTreasure.head_icon;
            name = xmlTreasure.name;
        }
        mFrame.spriteName = "item_frame_" + quality;
        mIcon.spriteName = icon;
        mName.text = name;
        mFrame.gameObject.SetActive(mData != null);
        mIcon.gameObject.SetActive(mData != null);
        mName.gameObject.SetActive(mData != null);
        mAdd.SetActive(mData == null);
    }

    private void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler("Change", mData);
        }
    }
}
