/*
 * Renderer for a formation fragment. It looks up the fragment record, then the formation it
 * belongs to for the icon. It shows the fragment's quality frame, the experience it grants and how
 * many the player holds. Clicks send "Click" with the fragment data.
 */
using UnityEngine;

public class UITacticsMaterialRender : UIItemRenderer
{
    private UISprite mColor;

    private UISprite mIcon;

    private UISprite mBorder;

    private UILabel mExp;

    private UILabel mNumber;

    protected override void Start()
    {
        mColor = UnityHelper.GetSprite(transform, "Color");
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mBorder = UnityHelper.GetSprite(transform, "Border");
        mExp = UnityHelper.GetLabel(transform, "Label");
        mNumber = UnityHelper.GetLabel(transform, "Number");

        base.Start();
    }

    #region IScriptBehaviour Methods
    protected override void CommitData()
    {
        TacticsFragmentValue value = mData as TacticsFragmentValue;
        if (value != null)
        {
            XmlFormationFragment xml = XmlModel.Get<XmlFormationFragment>(value.item_id);
            if (xml == null) { return; }

            XmlFormation xmlFormation = XmlModel.Get<XmlFormation>(xml.formation_id);
            // Both lookups must succeed; a missing fragment or formation record leaves the
            // renderer unchanged.
            if (xmlFormation == null) { return; }

            mColor.spriteName = "frame_color_" + xml.quality;
            mIcon.spriteName = xmlFormation.head_icon;
            mBorder.spriteName = "item_frame_" + xml.quality;
            // NGUI colour markup starts after the label text, so only the +amount part is
            // coloured.
            mExp.text = "经验[00ff00]+" + xml.formation_exp;
            mNumber.text = value.num.ToString();
        }
    }
    #endregion

    void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler("Click", mData);
        }
    }
}
