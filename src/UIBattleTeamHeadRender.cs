/*
 * Shows a battle-team player's nickname and hero head, with the frame sprites and name colour
 * picked from the hero's quality; data that isn't a BattleTeamUserValue changes nothing.
 */
using UnityEngine;

public class UIBattleTeamHeadRender : UIItemRenderer
{
    private UISprite mIcon;
    private UISprite mBorder;
    private UISprite mColor;
    private UILabel mName;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mBorder = UnityHelper.GetSprite(transform, "Border");
        mColor = UnityHelper.GetSprite(transform, "Color");
        mName = UnityHelper.GetLabel(transform, "Name");
        base.Start();
    }

    protected override void CommitData()
    {
        BattleTeamUserValue userInfo = mData as BattleTeamUserValue;
        if (userInfo != null)
        {
            mName.text = userInfo.nickName;

            // If the hero id is missing from the table, the name is still set, but the icon,
            // frames and colour keep their previous values.
            XmlHero hero = XmlModel.Get<XmlHero>(userInfo.heroid);
            if (hero != null)
            {
                mIcon.spriteName = hero.head_icon;
                mBorder.spriteName = "hero_frame_" + hero.quality;
                mColor.spriteName = "frame_color_" + hero.quality;
                mName.color = ColorConfig.GetColor(hero.quality);
            }
        }
    }
}
