/*
 * Draws one row of a ranking list for either a FubenOrderListVO or a TowerOrderVO. Start looks up
 * child widgets by path and hooks the head icon to open that player's formation. CommitData picks
 * the medal or plain layout from the rank order, colors the top three names and loads head sprites
 * from common atlases. It then shows dungeon stars with the furthest dungeon name, or the tower
 * floor.
 */
using UnityEngine;

public class UIRankItemRenderer : UIItemRenderer {
	
	UISprite background;
	UISprite rankNumBg;
	UISprite rankNum;
	UILabel rankNumLabel;
	UISprite headBorder;
	UISprite headIcon;
	UILabel level;
	UILabel rankName;
	UILabel fightNum;
	UILabel progressLabel;		//传递进度说明
	UILabel progressValueLabel;	//通关进度值
	UILabel progressDescLabel;	//通关进度文字说明
	UISprite star;	//星星

	GameObject progressInfo;

	/// <summary>
	/// 初始化
	/// </summary>
	protected override void Start () {
		this.background = UnityHelper.GetSprite(transform, "Background");
		this.rankNumBg = UnityHelper.GetSprite(transform, "RankNumBg");
		this.rankNum = UnityHelper.GetSprite(transform, "RankNumBg/RankNum");
		this.rankNumLabel = UnityHelper.GetLabel(transform, "RankNumLabel");
		this.headBorder = UnityHelper.GetSprite(transform, "Head/Border");
		this.headIcon = UnityHelper.GetSprite(transform, "Head/Icon");
		this.level = UnityHelper.GetLabel(transform, "UserInfo/Level/Label");
		this.rankName = UnityHelper.GetLabel(transform, "UserInfo/Name");
		this.fightNum = UnityHelper.GetLabel(transform, "UserInfo/FightNum/Label");	
		this.progressLabel = UnityHelper.GetLabel(transform, "ProgressInfo/ProgressLabel");
		this.progressValueLabel = UnityHelper.GetLabel(transform, "ProgressInfo/ProgressLabel/Label");
		this.progressDescLabel = UnityHelper.GetLabel(transform, "ProgressInfo/ProgressDesc");
		this.star = UnityHelper.GetSprite(transform, "ProgressInfo/ProgressLabel/Label/Star");
		this.progressInfo = UnityHelper.GetObject(transform, "ProgressInfo");
		//事件
		UIEventListener.Get(headIcon.gameObject).onClick = OnCheckUser;
		base.Start();
	}

	/// <summary>
	/// The user id comes from whichever ranking type the row holds; other data types do nothing.
	/// </summary>
	void OnCheckUser(GameObject go){
		if(mData is FubenOrderListVO){
			CheckFormationPopup.Show(((FubenOrderListVO)mData).cuser_id);
		}else if(mData is TowerOrderVO){
			CheckFormationPopup.Show(((TowerOrderVO)mData).cuser_id);
		}
	}
	
	/// <summary>
	/// 数据变化
	/// </summary>
	protected override void CommitData()
	{
		if(mData != null) {
			//副本排名
			if(mData is FubenOrderListVO){
				FubenOrderListVO vo = (FubenOrderListVO)mData;
				// Places 1–3 get a numbered background and numeral sprite, so order 2 uses
				// rank_item_bg2 and rank_num_2. From 4 on, the plain background and a text label
				// are used.
				if(vo.order > 3){
					this.background.spriteName = "rank_item_bg";
					this.rankNumBg.gameObject.SetActive(false);
					this.rankNumLabel.gameObject.SetActive(true);
					this.rankNumLabel.text = vo.order.ToString();
				}else{
					this.background.spriteName = "rank_item_bg" + vo.order;
					this.rankNumBg.gameObject.SetActive(true);
					this.rankNumLabel.gameObject.SetActive(false);
					this.rankNum.spriteName = "rank_num_" + vo.order;
				}
				// The border comes from the Controls atlas with the hero quality as suffix, and
				// the face comes from the HeadIcon atlas.
				GameObject heroHeadGO = AssetManager.LoadAtCommon("HeadIcon");
				GameObject controlsGO = AssetManager.LoadAtCommon("Controls");
				UIAtlas roleAtlas = heroHeadGO.GetComponent<UIAtlas>();
				UIAtlas controlsAtlas = controlsGO.GetComponent<UIAtlas>();
				XmlHero xmlhero = XmlModel.Get<XmlHero>(vo.hero_id);
				this.headBorder.atlas = controlsAtlas;
				this.headBorder.spriteName = "hero_frame_" + xmlhero.quality;
				this.headIcon.atlas = roleAtlas;
				this.headIcon.spriteName = xmlhero.head_icon;
				this.level.text = vo.level.ToString();
				// Top three names are tinted with NGUI color tags; the rest stay plain.
				if(vo.order == 1){
					this.rankName.text = "[ff6600]" + vo.name;
				}else if(vo.order == 2){
					this.rankName.text = "[ff00ff]" + vo.name;
				}else if(vo.order == 3){
					this.rankName.text = "[00ffff]" + vo.name;
				}else{
					this.rankName.text = vo.name;
				}
				this.fightNum.text = vo.battle_num.ToString();	

				this.progressLabel.text = "副本进度:";
				this.progressValueLabel.text = vo.star.ToString();
				this.progressDescLabel.gameObject.SetActive(true);
				// The description shows the name of the furthest dungeon the player reached.
				XmlDungeon xmlDungeon = XmlModel.Get<XmlDungeon>(vo.max_fuben_id);
				this.progressDescLabel.text = xmlDungeon.name;
				this.star.gameObject.SetActive(true);
				// The progress block sits at -58 here but at -70 for the tower, which hides the
				// description line.
				this.progressInfo.transform.localPosition = new Vector3(220, -58, 0);
			}else if(mData is TowerOrderVO){
				// Mirrors the dungeon branch but reads nickname and floor and hides the star and
				// description.
				TowerOrderVO vo = (TowerOrderVO)mData;
				if(vo.order > 3){
					this.background.spriteName = "rank_item_bg";
					this.rankNumBg.gameObject.SetActive(false);
					this.rankNumLabel.gameObject.SetActive(true);
					this.rankNumLabel.text = vo.order.ToString();
				}else{
					this.background.spriteName = "rank_item_bg" + vo.order;
					this.rankNumBg.gameObject.SetActive(true);
					this.rankNumLabel.gameObject.SetActive(false);
					this.rankNum.spriteName = "rank_num_" + vo.order;
				}
				GameObject heroHeadGO = AssetManager.LoadAtCommon("HeadIcon");
				GameObject controlsGO = AssetManager.LoadAtCommon("Controls");
				UIAtlas roleAtlas = heroHeadGO.GetComponent<UIAtlas>();
				UIAtlas controlsAtlas = controlsGO.GetComponent<UIAtlas>();
				XmlHero xmlhero = XmlModel.Get<XmlHero>(vo.hero_id);
				this.headBorder.atlas = controlsAtlas;
				this.headBorder.spriteName = "hero_frame_" + xmlhero.quality;
				this.headIcon.atlas = roleAtlas;
				this.headIcon.spriteName = xmlhero.head_icon;
				this.level.text = vo.level.ToString();
				if(vo.order == 1){
					this.rankName.text = "[ff6600]" + vo.nickname;
				}else if(vo.order == 2){
					this.rankName.text = "[ff00ff]" + vo.nickname;
				}else if(vo.order == 3){
					this.rankName.text = "[00ffff]" + vo.nickname;
				}else{
					this.rankName.text = vo.nickname;
				}
				this.fightNum.text = vo.battle_num.ToString();	
				
				this.progressLabel.text = "爬塔进度:";
				this.progressValueLabel.text = vo.floor.ToString() + "层";
				this.progressDescLabel.gameObject.SetActive(false);
				this.star.gameObject.SetActive(false);
				this.progressInfo.transform.localPosition = new Vector3(220, -70, 0);
			}
		}
	}
}
