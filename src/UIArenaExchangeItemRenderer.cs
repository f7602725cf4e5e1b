/*
 * Renders one arena exchange row: CommitData looks up the XmlRankingExchange row for the data's
 * exid, splits its exchage_things into kind, id and count, fills icon, frames, name and
 * description from the config table that kind points to, and shows the cost and remaining-exchange
 * note. It also builds mShowData, a ResourceValue with kind name, id and count, which a click on
 * the icon sends as a "Show_hero" event. The Use button sends the row's ArenaExchangeListValue as
 * "Exchange_item".
 */
using UnityEngine;
using Snake.Unity3D;

public class UIArenaExchangeItemRenderer : UIItemRenderer 
{
    private UISprite mColor;

    private UISprite mBorder;

    private UISprite mIcon;

    private UILabel mNumber;

    private UILabel mItemName;

    private UILabel mDescription;

    private UIButton mUse;

    private UILabel mPrestigeLabel;
    private UILabel mPrestigeNum;
    private UISprite mPrestigeIcon;
    private UILabel mNoteLabel;

    /// <summary>
    /// Built by CommitData and read by OnClickItem when the icon is clicked.
    /// </summary>
    private ResourceValue mShowData;
    /// <summary>
    /// Holds the last atlas prefab loaded; only its UIAtlas component is used.
    /// </summary>
    private GameObject atlas;

    protected override void Start()
    {
        mColor = UnityHelper.GetSprite(transform, "Canvas/Item/Color");
        mBorder = UnityHelper.GetSprite(transform, "Canvas/Item/Border");
        mIcon = UnityHelper.GetSprite(transform, "Canvas/Item/Icon");

        mNumber = UnityHelper.GetLabel(transform, "Canvas/Number/Label");
        mItemName = UnityHelper.GetLabel(transform, "Canvas/Name");
        mDescription = UnityHelper.GetLabel(transform, "Canvas/Description");

        mUse = UnityHelper.GetButton(transform, "Use");

        mPrestigeLabel = UnityHelper.GetLabel(transform, "PrestigeLabel");
        mPrestigeNum = UnityHelper.GetLabel(mPrestigeLabel, "prestigeNum");
        mPrestigeIcon = UnityHelper.GetSprite(mPrestigeLabel, "Icon");
        mNoteLabel = UnityHelper.GetLabel(transform, "Canvas/NoteLabel");
        base.Start();
        EventDelegate.Add(mUse.onClick, new EventDelegate.Callback(OnUseItem));
        // The icon uses UIEventListener, whose callback takes a GameObject, so this handler's
        // signature differs from OnUseItem.
        UIEventListener.Get(mIcon.gameObject).onClick = OnClickItem ;
    }
    void OnUseItem()
    {
        AudioManager.PlayButtonSound();
        ArenaExchangeListValue data = mData as ArenaExchangeListValue;
        eventHandler.Invoke("Exchange_item",data);
    }

    void OnClickItem(GameObject go)
    {
        AudioManager.PlayButtonSound();
        eventHandler.Invoke("Show_hero", mShowData.ToValue());
    }
    protected override void CommitData()
    {
        if (mData != null)
        {
            ArenaExchangeListValue data = mData as ArenaExchangeListValue;
            XmlRankingExchange xmlRA = XmlModel.Get<XmlRankingExchange>(data.exid);

            // An empty exchange list ends here, before mShowData is replaced, so every label and
            // mShowData keep what the row showed before.
            if (xmlRA.exchage_things == string.Empty) return;
            // Fields are kind, id and count: "6,2001,5" reads as kind 6, id 2001, count 5.
            string[] fields = xmlRA.exchage_things.Split(',');
            mShowData = new ResourceValue();
            // Only kinds 1, 3, 6, 7 and 9 change the visuals and set ctype; the other listed
            // kinds, and any unlisted one, leave sprites and texts from the earlier data and ctype
            // unassigned, while id and count below are still set.
            switch (int.Parse(fields[0]))
            {
                case 1:
                    // Equipment: icon from the EquipIcon atlas, frames and name colour from
                    // quality, e.g. quality 4 gives "frame_color_4" and "item_frame_4".
                    XmlItemArm xmlArm = XmlModel.Get<XmlItemArm>(fields[1]);
                    atlas = AssetManager.LoadAtCommon("EquipIcon");
                    mIcon.atlas = atlas.GetComponent<UIAtlas>();
                    mIcon.spriteName = xmlArm.head_icon;
                    mColor.spriteName = "frame_color_" + xmlArm.quality;
                    mBorder.spriteName = "item_frame_" + xmlArm.quality;
                    mItemName.text = xmlArm.name;
                    mItemName.color = ColorConfig.GetColor(xmlArm.quality);
                    mDescription.text = xmlArm.info;
                    mShowData.ctype = "item";
                    break;
                case 2:
                    break;
                case 3:
                    // Kinds 3, 6 and 7 repeat this pattern with their own table, atlas and ctype.
                    XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure>(fields[1]);
                    atlas = AssetManager.LoadAtCommon("TreasureIcon");
                    mIcon.atlas = atlas.GetComponent<UIAtlas>();
                    mIcon.spriteName = xmlTreasure.head_icon;
                    mColor.spriteName = "frame_color_" + xmlTreasure.quality;
                    mBorder.spriteName = "item_frame_" + xmlTreasure.quality;
                    mItemName.text = xmlTreasure.name;
                    mItemName.color = ColorConfig.GetColor(xmlTreasure.quality);
                    mDescription.text = xmlTreasure.info;
                    mShowData.ctype = "treasure";
                    break;
                case 4:
                    break;
                case 5:
                    break;
                case 6:
                    XmlItemDirect xmlDirectItem = XmlModel.Get<XmlItemDirect>(fields[1]);
                   atlas = AssetManager.LoadAtCommon("DirectIcon");
                    mIcon.atlas = atlas.GetComponent<UIAtlas>();
                    mIcon.spriteName = xmlDirectItem.head_icon;
                    mColor.spriteName = "frame_color_" + xmlDirectItem.quality;
                    mBorder.spriteName = "item_frame_" + xmlDirectItem.quality;
                    mItemName.text = xmlDirectItem.name;
                    mItemName.color = ColorConfig.GetColor(xmlDirectItem.quality);
                    mDescription.text = xmlDirectItem.info;
                    mShowData.ctype = "item_consume";
                    break;
                case 7:
                    XmlHero xmlHero = XmlModel.Get<XmlHero>(fields[1]);
                    atlas = AssetManager.LoadAtCommon("HeadIcon");
                    mIcon.atlas = atlas.GetComponent<UIAtlas>();
                    mIcon.spriteName = xmlHero.head_icon;
                    mColor.spriteName = "frame_color_" + xmlHero.quality;
                    mBorder.spriteName = "item_frame_" + xmlHero.quality;
                    mItemName.text = xmlHero.name;
                    mItemName.color = ColorConfig.GetColor(xmlHero.quality);
                    mDescription.text = xmlHero.info;
                    mShowData.ctype = "hero";
                    break;
                case 8:
                    break;
                case 9: 
                    XmlResourceBaseCell baseRes = XmlModel.Get<XmlResourceBaseCell>(fields[1]);
                    // Kind 9 reuses the DirectIcon atlas and shows the name as the description
                    // too.
                    atlas = AssetManager.LoadAtCommon("DirectIcon");
                    mIcon.atlas = atlas.GetComponent<UIAtlas>();
                    mIcon.spriteName = baseRes.head_icon;
                    mColor.spriteName = "frame_color_" + baseRes.quality;
                    mBorder.spriteName = "item_frame_" + baseRes.quality;
                    mItemName.text = baseRes.name;
                    mItemName.color = ColorConfig.GetColor(baseRes.quality);
                    mDescription.text = baseRes.name;
                    mShowData.ctype = "resource";
                    break;
                case 10:
                    break;
                case 11:
                    break;
                case 12:
                    break;
            }
            // These parses run for every kind, so an entry needs at least three fields.
            mShowData.id = int.Parse(fields[1]);
            mShowData.num = int.Parse(fields[2]);
            mNumber.text = "数量:" + fields[2];

            // The two cost checks are not exclusive: when both costs are positive the badge block
            // runs second and its caption, icon and number win.
            if (xmlRA.exchange_cost > 0)
            {
                mPrestigeLabel.text = "需要声望:";
                mPrestigeIcon.spriteName = "daoju_shengwang";
                mPrestigeNum.text = xmlRA.exchange_cost.ToString();
            }
            if(xmlRA.exchange_cost_hz > 0)
            {
                mPrestigeLabel.text = "需要徽章:";
                mPrestigeIcon.spriteName = "daoju_huizhang";
                mPrestigeNum.text = xmlRA.exchange_cost_hz.ToString();
            }
            // A daily limit takes precedence over a total limit; with neither positive, the note
            // keeps its previous text. extime is shown as given either way.
            if (xmlRA.times_limit_every > 0)
            {
                mNoteLabel.text = "(本日还可兑换"+data.extime+"次)";
            }
            else if (xmlRA.times_limit > 0)
            {
                mNoteLabel.text = "(共可兑换" + data.extime + "次)";
            }
        }
    }
}
