/*
 * Shows one hero entry from an ExplainHeroValue: the head icon from the common HeadIcon atlas, a
 * frame and name coloured by quality from XmlHero, and its troops_num. A click anywhere on the
 * row's GameObject raises ITEM_CLICK with the whole data object, provided a handler is set.
 */
using UnityEngine;

public class UIExplainHeroItemRenderer : UIItemRenderer
{
    public static string ITEM_CLICK = "clickGoodsItem";
    
    //色框
    private UISprite mFrameColor;
    //描边
    private UISprite mFrameBorder;
    //头像
    private UISprite mIcon;
    //数字
    private UILabel mNumber;
    //名字
    private UILabel mName;

    protected override void Start()
    {
        mFrameColor = UnityHelper.GetSprite(transform, "Color");
        mFrameBorder = UnityHelper.GetSprite(transform, "Border");
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mNumber = UnityHelper.GetLabel(transform, "Number");
        mName = UnityHelper.GetLabel(transform, "Name");
        // The listener sits on the root GameObject, so the whole row is the click target.
        // Assigning it replaces any onClick that was set there before.
        UIEventListener.Get(gameObject).onClick = OnClickItem;

        base.Start();
    }

    private void OnClickItem(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler(ITEM_CLICK, mData);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            ExplainHeroValue val = mData as ExplainHeroValue;
            XmlHero heroXml = XmlModel.Get<XmlHero>(val.hero_id);
            // For an unknown hero id the method returns before any widget changes, so the row
            // keeps its earlier look.
            if (heroXml == null)
            {
                return;
            }

            GameObject iconTable = AssetManager.LoadAtCommon("HeadIcon");
            UIAtlas parentAtlas = iconTable.GetComponent<UIAtlas>();
            mIcon.atlas = parentAtlas;
            mIcon.spriteName = heroXml.head_icon;
            mFrameColor.spriteName = "frame_color_" + heroXml.quality;
            mFrameBorder.spriteName = "item_frame_" + heroXml.quality;

            // A troops_num of 2 shows "部队2".
            mNumber.text = "部队" + val.troops_num;
            mName.text = heroXml.name;
            mName.color = ColorConfig.GetColor(heroXml.quality);
        }
    }
}
