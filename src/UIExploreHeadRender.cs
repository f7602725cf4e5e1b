/*
 * Item renderer for one side of an ExploreReportValue: the public type field picks the attacker's
 * or the defender's hero id and name. When the hero row exists, the icon, frame, colour sprite and
 * name colour follow the hero's quality. Otherwise only the name changes, and the sprites keep
 * what they showed before.
 */
using UnityEngine;

public class UIExploreHeadRender : UIItemRenderer
{
	protected override void Start()
	{
		this.mIcon = UnityHelper.GetSprite(base.transform, "Icon");
		this.mBorder = UnityHelper.GetSprite(base.transform, "Border");
		this.mColor = UnityHelper.GetSprite(base.transform, "Color");
		this.mName = UnityHelper.GetLabel(base.transform, "Name");
		base.Start();
	}

	protected override void CommitData()
	{
		ExploreReportValue exploreReportValue = this.mData as ExploreReportValue;
		if (exploreReportValue != null)
		{
			XmlHero xmlHero = null;
			if (this.type == UIExploreHeadRender.Type.Attacker)
			{
				xmlHero = XmlModel.Get<XmlHero>(exploreReportValue.ak_hero_id);
				this.mName.text = exploreReportValue.ak_name;
			}
			else
			{
				xmlHero = XmlModel.Get<XmlHero>(exploreReportValue.df_hero_id);
				this.mName.text = exploreReportValue.df_name;
			}
			if (xmlHero != null)
			{
				this.mIcon.spriteName = xmlHero.head_icon;
				// Sprite names are built from quality, so quality 3 gives hero_frame_3 and
				// frame_color_3.
				this.mBorder.spriteName = "hero_frame_" + xmlHero.quality;
				this.mColor.spriteName = "frame_color_" + xmlHero.quality;
				this.mName.color = ColorConfig.GetColor(xmlHero.quality);
			}
		}
	}

	public UIExploreHeadRender.Type type;

	private UISprite mIcon;

	private UISprite mBorder;

	private UISprite mColor;

	private UILabel mName;

	public enum Type
	{
		Attacker,
		Defender
	}
}
