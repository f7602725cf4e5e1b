/*
 * Renders one entry of the dungeon list for elite, general or activity dungeons, choosing by the
 * runtime type of mData. CommitData looks up the matching Xml config for the cover, name, stars,
 * pass mark and opening condition. OnClick raises a type-specific event for the owning list.
 * OnAddCount starts a purchase of extra activity attempts. The DungeonModel supplies the general
 * dungeon list and the pass check.
 */
using UnityEngine;

/// <summary>
/// 副本界面副本列表Item
/// </summary>
public class UIDungeonsItemRenderer : UIItemRenderer {

	public UITexture dungeonBackground;
	public UILabel dungeonName;
	public UISprite nameBackground;
	public UISprite pass;
	public GameObject star;
	public UILabel hasStars;
	public UILabel allStars;
	public UILabel enterCondition;
	public UILabel strength;
	public UILabel surplusCount;
	public UILabel dungeonDesc;
	public UILabel limitEnter;
	public UIButton addActivityCount;

	private int tweenDelayOffset = 0;

	DungeonModel mModel;

	protected override void Start()
	{
		EventDelegate.Add(this.addActivityCount.onClick, new EventDelegate.Callback(OnAddCount));
		mModel = ModelManager.GetModel<DungeonModel>();
		base.Start();
	}

	/// <summary>
	/// Raises the on click event.
	/// </summary>
	void OnClick()
	{
		if(this.eventHandler != null) {
			if(mData is FubenEliteListVO){
				FubenEliteListVO vo = (FubenEliteListVO)mData;
				this.eventHandler("EliteDungeon", vo);
			}else if(mData is FubenDungeonListVO){
				FubenDungeonListVO vo = (FubenDungeonListVO)mData;
				this.eventHandler("GeneralDungeon", vo);
			}else{
				FubenActivityListVO vo = (FubenActivityListVO)mData;
				XmlActivityDungeon activityDungeon = XmlModel.Get<XmlActivityDungeon>(vo.dungeon_id);
				if(GlobalModel.GetUser().level < activityDungeon.open_lv){
					LabelAlert.Show("需" + activityDungeon.open_lv + "级开放", null);
					return;
				}
				this.eventHandler("ActivityDungeon", vo);
			}
		}
	}
	/// <summary>
	/// Raises the on add count event.
	/// </summary>
	void OnAddCount()
	{
		if(mData is FubenActivityListVO){
			FubenActivityListVO vo = (FubenActivityListVO)mData;
			if(vo.proc > 0){
				Alert.Show("请使用完剩余次数再选择购买！", string.Empty, (uint)AlertButtonFlags.OK, null, null);
			}else{
				this.eventHandler("ActivityPreBuyType", vo.dungeon_id);
			}
		}
	}
	
	protected override void CommitData(){
		if(mData != null){
			if(mData is FubenEliteListVO){
				FubenEliteListVO vo = (FubenEliteListVO)mData;
				XmlEliteDungeon eliteDungeon = XmlModel.Get<XmlEliteDungeon>(vo.elite_id);
				this.nameBackground.spriteName = "purple_namebg";
				this.pass.gameObject.SetActive(false);
				star.gameObject.SetActive(false);
				//是否开启
				if(vo.is_open == 1){
					enterCondition.gameObject.SetActive(false);
					dungeonBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath(eliteDungeon.cover_image));
					dungeonBackground.MakePixelPerfect();
				}else{
					this.enterCondition.gameObject.SetActive(true);
					if(eliteDungeon.open_mission_id > 0){
						// Looks for the general dungeon whose id is one below open_mission_id (105
						// means 104). If that one is passed, the condition names the previous
						// elite; if not, it names that general dungeon. With no match, the text is
						// left unchanged.
						foreach(FubenDungeonListVO v in mModel.mGeneralDungeonList){
							if(v.dungeon_id == eliteDungeon.open_mission_id - 1){
								if(mModel.isNormalDungeonPass(v.npc_info)){
									XmlEliteDungeon beforeElite = XmlModel.Get<XmlEliteDungeon>(eliteDungeon.before_eliteid);
									if(beforeElite != null) {
										enterCondition.text = "开启条件：通关" + beforeElite.name;
									}
								}else{
									XmlDungeon openMission = XmlModel.Get<XmlDungeon>(eliteDungeon.open_mission_id - 1);
									enterCondition.text = "开启条件：通关" + openMission.name; 
								}
								break;
							}
						}
					}else{
						// An open_mission_id of 0 or less marks the elite as not yet available at
						// all.
						enterCondition.text = "该副本暂未开放！";
					}
					dungeonBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath("cover_image0"));
					dungeonBackground.MakePixelPerfect();
				}
				this.strength.gameObject.SetActive(false);
				this.surplusCount.gameObject.SetActive(false);
				this.dungeonDesc.gameObject.SetActive(false);
				this.limitEnter.gameObject.SetActive(false);
				this.dungeonName.text = eliteDungeon.name;
			}else if(mData is FubenDungeonListVO){
				FubenDungeonListVO vo = (FubenDungeonListVO)mData;
				XmlDungeon dungeon = XmlModel.Get<XmlDungeon>(vo.dungeon_id);
				this.nameBackground.spriteName = "blue_namebg";
				this.star.gameObject.SetActive(true);
				this.hasStars.text = vo.cur_star.ToString();
				this.allStars.text =  "/" + vo.all_stars.ToString();
				// Dungeons with no stars to earn hide the star counter.
				if(vo.all_stars == 0){
					this.star.gameObject.SetActive(false);
				}
				// Opening needs both the server flag and a user level of at least level_limit1.
				if(vo.is_open == 1 && GlobalModel.GetUser().level >= dungeon.level_limit1) {
					DungeonNpcArmyInfoVO[] npcInfo = vo.npc_info;
					// When npc_info is null, the pass mark and condition keep their previous
					// state.
					if(npcInfo != null){
						this.pass.gameObject.SetActive(mModel.isNormalDungeonPass(npcInfo));
						this.enterCondition.gameObject.SetActive(false);
					}
					dungeonBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath(dungeon.mission_cover_image));
					dungeonBackground.MakePixelPerfect();
				}else{
					this.enterCondition.gameObject.SetActive(true);
					enterCondition.text = dungeon.mission_show_name;
					this.pass.gameObject.SetActive(false);
					dungeonBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath("cover_image0"));
					dungeonBackground.MakePixelPerfect();
				}
				this.strength.gameObject.SetActive(false);
				this.surplusCount.gameObject.SetActive(false);
				this.dungeonDesc.gameObject.SetActive(false);
				this.limitEnter.gameObject.SetActive(false);
				this.dungeonName.text = dungeon.name;
			}else{
				FubenActivityListVO vo = (FubenActivityListVO)mData;
				XmlActivityDungeon activityDungeon = XmlModel.Get<XmlActivityDungeon>(vo.dungeon_id);
				// Below open_lv the remaining-count label is swapped for the level requirement.
				if(GlobalModel.GetUser().level < activityDungeon.open_lv){
					dungeonBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath("cover_image0"));
					dungeonBackground.MakePixelPerfect();
					this.surplusCount.gameObject.SetActive(false);
					this.enterCondition.gameObject.SetActive(true);
					this.enterCondition.text = "需要" + activityDungeon.open_lv + "级开放";
				}else{
					dungeonBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath(activityDungeon.cover_image));
					dungeonBackground.MakePixelPerfect();
					this.surplusCount.gameObject.SetActive(true);
					this.surplusCount.text = "今日剩余次数：" + vo.proc;
					this.enterCondition.gameObject.SetActive(false);
				}
				this.nameBackground.spriteName = "blue_namebg";
				this.pass.gameObject.SetActive(false);
				this.star.gameObject.SetActive(false);
				// Only this dungeon id shows the strength line. It gives the held count of the
				// entry that GetDirectByID returns for 12086, or 0 when there is none. The
				// bracketed hex codes are NGUI color tags.
				if(vo.dungeon_id == 250003){
					this.strength.gameObject.SetActive(true);
					GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
					DirectValue direct = globalModel.GetDirectByID(12086);
					if(direct != null){
						this.strength.text = "[00ff00]可使用[ff00ff]聚财令[00ff00]强行约会(拥有:" + direct.num + ")";
					}else{
						this.strength.text = "[00ff00]可使用[ff00ff]聚财令[00ff00]强行约会(拥有:0)";
					}
				}else{
					this.strength.gameObject.SetActive(false);
				}
				this.dungeonDesc.gameObject.SetActive(false);
				this.limitEnter.gameObject.SetActive(false);
				this.dungeonName.text = activityDungeon.name;
			}
		}
	}
}
