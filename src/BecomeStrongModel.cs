/*
 * Runs the client side of four request and reply pairs on socket module 32: daily task info, task
 * award claims, activity chest claims and a list of ways to get stronger. Each Do method pushes a
 * request, and the callback registered in the constructor for the same module and command turns
 * the reply into value objects and hands them to observers under a named notification. The
 * strength list mixes entries built locally from the player's heroes, equipment, treasures and
 * user fields with ids sent by the server, then sorts the whole list by the table's sort value. A
 * separate item renderer class shows one activity chest from the task reply and raises a claim
 * event when its popup is confirmed.
 */
using UnityEngine;
using System.Collections;
using System;
using ModuleUtil;


public class BecomeStrongModel:Model
{
	/// <summary>
	/// Each module and command pair registered here is the same pair the matching Do method below
	/// sends with PushMessage.
	/// </summary>
	public BecomeStrongModel()
	{
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterCallback(32,1,new SocketCallback(GetTaskInfoCallback),true);
		mSocketManager.RegisterCallback(32,2,new SocketCallback(GetTaskAwardCallback),true);
		mSocketManager.RegisterCallback(32,3,new SocketCallback(GetScoreAwardCallback),true);
		mSocketManager.RegisterCallback(32,4,new SocketCallback(GetStrongCallback),true);
	}
	/// <summary>
	/// Builds an EverydayTaskValue from the reply. Tasks are converted and sorted with
	/// TaskComparer, score rows keep the server's order, and the current score is copied over. When
	/// the action result fails, observers get nothing.
	/// </summary>
	private void GetTaskInfoCallback(ASObject response,ASObject request)
	{
		if(ActionResult.Check(response["actionResult"]))
		{
			EverydayTaskValue everydayTask = new EverydayTaskValue();
			object[] items = (object[])response["list_task"];
			everydayTask.list_task = new ListCollection();
			for (int i = 0;i<items.Length;i++)
			{
				List_taskValue vo = ObjectHelper.Get<List_taskValue>(items[i]);
				everydayTask.list_task.Add(vo);
			}
			everydayTask.list_task.Sort(new TaskComparer());
			items = (object[])response["list_score"];
			everydayTask.list_score = new ListCollection();
			for (int i = 0;i<items.Length;i++)
			{
				List_scoreValue vo = ObjectHelper.Get<List_scoreValue>(items[i]);
				everydayTask.list_score.Add(vo);
			}
			everydayTask.score = (int)response["score"];
			NotifyAnObserver("Get_everyday_task_succ",everydayTask);
		}
	}
	
	public void DoGetTaskInfo()
	{
		ASObject send = new ASObject();
		mSocketManager.PushMessage(32,1,send);
	}
	/// <summary>
	/// On success the server message is shown and observers hear that a task award was taken. On
	/// failure the message is shown only when status is 0, and any other failing status stays
	/// silent.
	/// </summary>
	private void GetTaskAwardCallback(ASObject response,ASObject request)
	{
		ActionResult vo = ObjectHelper.Get<ActionResult>(response);
		if(ActionResult.Check(vo))
		{
			LabelAlert.Show(vo.msg);
			NotifyAnObserver("Active_general_award_succ",null);
		}
		else if(vo.status == 0)
		{
			LabelAlert.Show(vo.msg);
		}
	}
	public void DoGetTaskAward(int tid)
	{
		ASObject send = new ASObject();
		send["task_id"] = tid;
		mSocketManager.PushMessage(32,2,send);
	}
	/// <summary>
	/// A successful chest claim does two things: it asks for task info again and it notifies
	/// observers with the claimed chest id.
	/// </summary>
	private void GetScoreAwardCallback(ASObject response,ASObject request)
	{
		ActionResult vo = ObjectHelper.Get<ActionResult>(response);
		if(ActionResult.Check(vo))
		{
			// Re-requesting task info makes the later Get_everyday_task_succ notification carry
			// the refreshed score and chest states.
			DoGetTaskInfo();
			// The chest id comes from this reply's own request, so a second claim sent before the
			// first reply does not mark the wrong chest.
			NotifyAnObserver("Active_receive_award_succ",(int)request["score_id"]);
		}
		else if(vo.status == 0)
		{
			LabelAlert.Show(vo.msg);
		}
	}
	
	public void DoGetScoreAward(int sid)
	{
		ASObject send = new ASObject();
		send["score_id"] = sid;
		mSocketManager.PushMessage(32,3,send);
	}
	
	/// <summary>
	/// Local candidates for ids 1 to 24 are gathered first and kept even when the reply fails.
	/// Server ids are appended and the list sorted only on success, so after a failed reply
	/// observers get the local entries unsorted.
	/// </summary>
	private void GetStrongCallback(ASObject response,ASObject request)
	{
		ListCollection list = new ListCollection();
		// The bound of 25 covers ids 1 through 24, the ids JudgeAddStrong has cases for.
		for(int i = 1;i<25;i++)
		{
			List_StrongValue mstrong = JudgeAddStrong(i);
			if(mstrong != null)
			{
				list.Add(mstrong);
			}
		}
		if(ActionResult.Check(response["actionResult"]))
		{
			// Entries from the server carry only an id and no reward list.
			object[] ids = (object[])response["list"];
			for (int i = 0;i<ids.Length;i++)
			{
				List_StrongValue vo = new List_StrongValue();
				vo.id = (int)ids[i];
				list.Add(vo);
			}
			list.Sort(new StrongComparer());
		}
		NotifyAnObserver("Get_strong_succ",list);
	}
	/// <summary>
	/// Orders tasks by finish state 1 first, then 0, then 2, and by ascending id within a state.
	/// For example, ids 5, 9 and 3 with finish 2, 1 and 0 sort as 9, 3, 5. A finish value outside 0
	/// to 2 ranks only behind 1; against 0 or 2 it falls through to the id compare.
	/// </summary>
	public class TaskComparer:IComparer
	{
		int IComparer.Compare(object x, object y)
		{
					int sint = 0;
					if((y as List_taskValue).finish == 1 && (x as List_taskValue).finish != 1)
					{
						sint = 1;
					}
					else if((y as List_taskValue).finish != 1 && (x as List_taskValue).finish == 1)
					{
						sint = -1;
					}
					else if((y as List_taskValue).finish == 0 && (x as List_taskValue).finish == 2)
					{
						sint = 1;
					}
					else if((y as List_taskValue).finish == 2 && (x as List_taskValue).finish == 0)
					{
						sint = -1;
					}
					// Within the same state, lower id first.
					if(sint == 0)
					{
						sint = (x as List_taskValue).id.CompareTo((y as List_taskValue).id);
					}
					
					return sint;
		}
		
	}
	/// <summary>
	/// Looks up both entries' XmlBestrong rows on every comparison and orders by ascending sort
	/// value, then by ascending id. For example, sort values 3 and 1 put the entry with sort 1
	/// first.
	/// </summary>
	public class StrongComparer:IComparer
	{
		int IComparer.Compare(object x, object y)
		{
					int sint = 0;
				XmlBestrong ybs = XmlModel.Get<XmlBestrong>((y as List_StrongValue).id);
					XmlBestrong xbs = XmlModel.Get<XmlBestrong>((x as List_StrongValue).id);
					
					if(ybs.sort < xbs.sort)
					{
						sint = 1;
					}
					else if(ybs.sort > xbs.sort)
					{
						sint = -1;
					}
					
					if(sint == 0)
					{
						return (x as List_StrongValue).id.CompareTo((y as List_StrongValue).id);
					}
					else
					{
						return sint;
					}
		}
	}
	public void DoGetStrong()
	{
		ASObject send = new ASObject();
		mSocketManager.PushMessage(32,4,send);
	}
	
	private SocketManager mSocketManager;
	
	/// <summary>
	/// Returns an entry for sid when local state says that way of growing applies, else null. Ids 1
	/// to 3 always get an entry, while 14, 16, 17, 20, 24 and any id outside 1 to 24 never do. The
	/// per-item cases create the entry on the first match and add every later match to reward, so
	/// the row can show which objects qualify.
	/// </summary>
	private List_StrongValue JudgeAddStrong(int sid)
	{
		GlobalModel _global = ModelManager.GetModel<GlobalModel>();
		List_StrongValue mstrong = null;
		switch(sid)
		{
		case 1:
		case 2:
		case 3:
			mstrong = new List_StrongValue();
			mstrong.id = sid;
			break;
		// Collects lineup heroes below the user's level. With user level 40 and heroes at levels
		// 30 and 45, the entry holds only the level 30 hero.
		case 4:
			//判断是否有人物练级
				System.Collections.Generic.List<HeroValue> heroes = _global.GetLineupHeroes();
				for (int i = 0;i<heroes.Count;i++)
				{
					HeroValue vo = heroes[i];
					if(vo.hero_level < GlobalModel.GetUser().level)
					{
						if(mstrong == null)
						{
							mstrong = new List_StrongValue();
							mstrong.id = sid;
							mstrong.reward = new ArrayList();
						}
						if(mstrong != null)
						{
							mstrong.reward.Add(vo);
						}
					}
				}
			break;
		case 5:
			//判断是否可以进阶
			heroes = _global.GetLineupHeroes();
				for (int i = 0;i<heroes.Count;i++)
				{
					HeroValue vo = heroes[i];
					if(JinJie(vo))
					{
						if(mstrong == null)
						{
							mstrong = new List_StrongValue();
							mstrong.id = sid;
							mstrong.reward = new ArrayList();
						}
						if(mstrong != null)
						{
							mstrong.reward.Add(vo);
						}
					}
				}
			break;
		// Checks hero positions 1 to 6. An occupied position qualifies when it holds fewer than 2
		// treasures or fewer than 4 equips, and the hero at that position goes into reward.
		case 6:
			//判断装备格子是否能成长
			for(int i = 1;i<7;i++)
				{
					if(_global.GetHeroByHPos(i) != null)
					{
						if(_global.GetTreasuresByHPos(i).Count < 2 || _global.GetEquipsByHPos(i).Count < 4 )
						{
							if(mstrong == null)
							{
								mstrong = new List_StrongValue();
								mstrong.id = sid;
								mstrong.reward = new ArrayList();
							}
							if(mstrong != null)
							{
								if(_global.GetHeroByHPos(i) != null)
								{
									mstrong.reward.Add(_global.GetHeroByHPos(i));
								}
							}
						}	
					}
				}
			break;
		// Every equip on positions 1 to 6 whose level is below the user's level is added once.
		case 7:
			//判断是否有装备升级
			for(int i = 1;i<7;i++)
				{
				System.Collections.Generic.List<EquipValue> equips = _global.GetEquipsByHPos(i);
				for (int j = 0;j<equips.Count;j++)
				{
					EquipValue vo = equips[j];
					if(vo.level < GlobalModel.GetUser().level)
					{
						if(mstrong == null)
						{
							mstrong = new List_StrongValue();
							mstrong.id = sid;
							mstrong.reward = new ArrayList();
						}
						if(mstrong != null)
						{
							mstrong.reward.Add(vo);
						}
					}
				}
				}
			break;
		// Treasures are compared with a fixed level of 40 rather than with the user's level.
		case 8:
			//判断是否有宝物升级
			for(int i = 1;i<7;i++)
				{
				System.Collections.Generic.List<TreasureValue> treasures = _global.GetTreasuresByHPos(i);
				for (int j = 0;j<treasures.Count;j++)
				{
					TreasureValue vo = treasures[j];
					if(vo.level < 40)
					{
						if(mstrong == null)
						{
							mstrong = new List_StrongValue();
							mstrong.id = sid;
							mstrong.reward = new ArrayList();
						}
						if(mstrong != null)
						{
							mstrong.reward.Add(vo);
						}
					}
				}
				}
			break;
		// Any treasure whose refine value is below 10 is added.
		case 9:
			//判断是否有宝物可以精炼
			for(int i = 1;i<7;i++)
				{
				System.Collections.Generic.List<TreasureValue> treasures = _global.GetTreasuresByHPos(i);
				for (int j = 0;j<treasures.Count;j++)
				{
					TreasureValue vo = treasures[j];
					if(vo.refine < 10)
					{
						if(mstrong == null)
						{
							mstrong = new List_StrongValue();
							mstrong.id = sid;
							mstrong.reward = new ArrayList();
						}
						if(mstrong != null)
						{
							mstrong.reward.Add(vo);
						}
					}			
				}
			}
			break;
		case 10:
			//军团订单五赏
			if(GlobalModel.GetUser().orders >= 5)
			{
				mstrong = new List_StrongValue();
				mstrong.id = sid;
			}
			break;
		case 11:
			//征战
			if(GlobalModel.GetUser().endurace >= 2)
			{
				mstrong = new List_StrongValue();
				mstrong.id = sid;
			}
			break;
		case 12:
			//签到
			if(ModelManager.GetModel<CityModel>().GetFlag("Sign"))
			{
				mstrong = new List_StrongValue();
				mstrong.id = sid;
			}
			break;
		case 13:
			// Uses the same endurace test as case 11, so ids 11 and 13 always appear together or
			// not at all.
			if(GlobalModel.GetUser().endurace >= 2)
			{
				mstrong = new List_StrongValue();
				mstrong.id = sid;
			}
			break;
		case 14:
			mstrong = null;
			break;
		case 15:
			//神秘商店
			if(ModelManager.GetModel<CityModel>().GetFlag("SecretStore"))
			{
				mstrong = new List_StrongValue();
				mstrong.id = sid;
			}
			break;
		case 16:
			mstrong = null;
			break;
		case 17:
			mstrong = null;
			break;
		// Qualifies when the number of partner heroes is below the count GetLineupPartnerCount(-1)
		// returns.
		case 18:
			//武将招募
			if(_global.GetPartnerHeroes().Count < GlobalModel.GetUser().GetLineupPartnerCount(-1))
			{
				mstrong = new List_StrongValue();
				mstrong.id = sid;
			}
			break;
		// Each equip for which XiLianMax returns true is added, so one equip below any single
		// ceiling is enough.
		case 19:
			//判断是否装备能洗练
			for(int i = 1;i<7;i++)
				{
				System.Collections.Generic.List<EquipValue> equips = _global.GetEquipsByHPos(i);
				for (int j = 0;j<equips.Count;j++)
				{
					EquipValue vo = equips[j];
					//判断是否可以洗练
					if(XiLianMax(vo))
					{
						if(mstrong == null)
						{
							mstrong = new List_StrongValue();
							mstrong.id = sid;
							mstrong.reward = new ArrayList();
						}
						if(mstrong != null)
						{
							mstrong.reward.Add(vo);
						}
					}
				}
			}
			break;
		case 20:
			mstrong = null;
			break;
		// Depends only on element 8 of the user's ext_icon array being 1.
		case 21:
			if(GlobalModel.GetUser().ext_icon[8] == 1)
			{
				mstrong = new List_StrongValue();
				mstrong.id = sid;
			}
			break;
		// A position qualifies when it has fewer genuines than OpenGenuineCount, and the hero
		// looked up at that position is added to reward.
		case 22:
			for(int i = 1;i<7;i++)
				{
				if(_global.GetGenuinesByHPos(i).Count < GlobalModel.GetUser().OpenGenuineCount)
				{
					if(mstrong == null)
					{
						mstrong = new List_StrongValue();
						mstrong.id = sid;
						mstrong.reward = new ArrayList();
					}
					if(mstrong != null)
					{
						mstrong.reward.Add(_global.GetHeroByHPos(i));
					}
				}
			}
			break;
		case 23://白银50000
			if(GlobalModel.GetUser().silver >= 50000)
			{
				mstrong = new List_StrongValue();
				mstrong.id = sid;
			}
			break;
		case 24:
			mstrong = null;
			break;
		default :
			mstrong = null;
			break;
		}
		return mstrong;
		}
	
	//计算洗练上限
	private int ComputingSuccinctCeiling(string ceiling,int level)
	{
		// Parses the ceiling text as three comma-separated integers. The level is integer-divided
		// by the first, that quotient is multiplied by the third, and the second is added. For
		// "10,50,5" at level 37 the result is 50 + 5 * (37 / 10) = 65. An empty text gives 0.
		if(ceiling == string.Empty)
		{
			return 0;
		}
		string[] parts = ceiling.Split(',');
		return int.Parse(parts[1]) + int.Parse(parts[2]) * (level / int.Parse(parts[0]));
	}
	//判断是否可以洗练
	private bool XiLianMax(EquipValue equip)
	{
		// Returns true at the first of six forge properties found below its level-scaled ceiling.
		// It returns false only when all six have reached theirs.
		XmlItemArm xmlArm = XmlModel.Get<XmlItemArm>(equip.item_id);
		var property = equip.property_add;
		if(property.attack_add < ComputingSuccinctCeiling(xmlArm.forge_atklast_limit,equip.level))
		{
			return true;
		}
		if(property.attack_area < ComputingSuccinctCeiling(xmlArm.forge_atk_limit,equip.level))
		{
			return true;
		}
		if(property.def_reduce < ComputingSuccinctCeiling(xmlArm.forge_deflast_limit,equip.level))
		{
			return true;
		}
		if(property.hp_area < ComputingSuccinctCeiling(xmlArm.forge_hp_limit,equip.level))
		{
			return true;
		}
		if(property.mag_def < ComputingSuccinctCeiling(xmlArm.forge_magic_defend_limit,equip.level))
		{
			return true;
		}
		if(property.phy_def < ComputingSuccinctCeiling(xmlArm.forge_physical_defend_limit,equip.level))
		{
			return true;
		}
		return false;
	}
	//判断是否进阶
	private bool JinJie(HeroValue hero)
	{
		// Decides whether a hero can reach its next relive level with the direct items the player
		// owns.
		XmlHero hero_xml = XmlModel.Get<XmlHero>(hero.hero_id);
		// Heroes whose awake_consume is 0 never qualify. Neither do heroes whose is_on is not 1
		// and whose quality is below 4.
		if(hero_xml.awake_consume == 0 || (hero.is_on != 1 && hero_xml.quality < 4))
		{
			return false;
		}
		// Because && binds tighter than ||, this caps relive_level at 6 for heroes with is_on 1
		// and at 7 for all other heroes.
		if(hero.is_on == 1 && hero.relive_level >= 6 || hero.relive_level >= 7)
		{
			return false;
		}
		XmlAwakeLevelUp awake_xml = XmlModel.Get<XmlAwakeLevelUp>(hero_xml.awake_consume);
		GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
		// Reads the costs of the next relive level. For relive_level 2, level is 3 and the index
		// read is 2. The Min keeps the index at 6 or below.
		int level = Math.Min(hero.relive_level + 1,7);
		string[] consumes = awake_xml.spend_resouce_lv[level -1].Split('|');
		// Each '|'-separated cost is type, id and count. Only type 6 costs are checked, against
		// GetDirectByID; other types are ignored, and empty or short entries are skipped. A
		// missing direct value or too small a count returns false.
		for(int k = 0;k < consumes.Length; k++)
		{
			if(consumes[k]!= string.Empty)
			{
				string[] consume = consumes[k].Split(',');
				if(consume.Length<3)
					continue;
				int directId = int.Parse(consume[1]);
				int needNum = int.Parse(consume[2]);
				if(consume[0] == "6")
				{
					DirectValue gmValue = globalModel.GetDirectByID(directId);
					if(gmValue == null || gmValue.num < needNum)
					{
						return false;
					}
				}
			}
		}
		return true;
	}
}

/// <summary>
/// Shows one activity chest from a List_scoreValue, with its threshold taken from the
/// XmlEverydayGift row for the same id.
/// </summary>
public class UIActiveChestItemRenderer:UIItemRenderer
{
	private UILabel mActivityNum;
	private UISprite mOverLabel;
	private UISprite mEffect;
	
	protected override void Start()
	{
		mActivityNum = UnityHelper.GetLabel(transform,"ActivityNum");
		mOverLabel = UnityHelper.GetSprite(transform,"OverLabel");
		mEffect = UnityHelper.GetSprite(transform,"Effect");
		base.Start();
		UIEventListener.Get(this.gameObject).onClick = OnClickItem;
	}
	
	protected  override void CommitData()
	{
		// A finish of 1 shows the effect sprite, 2 shows the over sprite, and any other value
		// hides both.
		if(mData != null)
		{
			List_scoreValue list_score = Data as List_scoreValue;
			XmlEverydayGift xml_score = XmlModel.Get<XmlEverydayGift>(list_score.id);
			mActivityNum.text = xml_score.vitality_limit.ToString();
			if(list_score.finish == 1)
			{
				mOverLabel.gameObject.SetActive(false);
				mEffect.gameObject.SetActive(true);
			}
			else if(list_score.finish == 2)
			{
				mOverLabel.gameObject.SetActive(true);
				mEffect.gameObject.SetActive(false);
			}
			else
			{
				mOverLabel.gameObject.SetActive(false);
				mEffect.gameObject.SetActive(false);
			}
		}
	}
	private void OnClickItem(GameObject go)
	{
		List_scoreValue list_score = Data as List_scoreValue;
		XmlEverydayGift xml_score = XmlModel.Get<XmlEverydayGift>(list_score.id);
		// The three popups differ only in the boolean argument and the button label. Only finish 1
		// passes true, and ChestReceive is passed as the callback in every case.
		if(list_score.finish == 1)
		{
			RewardPreviewPopup.Show(GetRewardList(xml_score.vitality_reward),xml_score.vitality_limit.ToString() + "活跃宝箱"
				,string.Empty,string.Empty,ChestReceive,0,true,"领取");
		}
		else if(list_score.finish == 2)
		{
			RewardPreviewPopup.Show(GetRewardList(xml_score.vitality_reward),xml_score.vitality_limit.ToString() + "活跃宝箱"
				,string.Empty,string.Empty,ChestReceive,0,false,"已领取");
		}
		else
		{
			RewardPreviewPopup.Show(GetRewardList(xml_score.vitality_reward),xml_score.vitality_limit.ToString() + "活跃宝箱"
				,string.Empty,string.Empty,ChestReceive,0,false,"领取");
		}
	}
	/// <summary>
	/// Hands the chest id to the owner's handler under Active_receive_award.
	/// </summary>
	private void ChestReceive(object data)
	{
		List_scoreValue list_score = Data as List_scoreValue;
		eventHandler("Active_receive_award",list_score.id);
	}
	
	/// <summary>
	/// Parses '|'-separated entries of type, id and count into ResourceValue objects. For
	/// "1,1001,5|9,2,100" it returns an item entry and a resource entry. Type codes outside 1 to 12
	/// leave ctype unset, and an entry with fewer than three fields throws
	/// IndexOutOfRangeException.
	/// </summary>
	private ArrayList GetRewardList(string listStr)
	{
		string[] list = listStr.Split('|');
		ArrayList rewardList = new ArrayList();
		for(int i = 0;i<list.Length;i ++)
		{
			string[] reward = list[i].Split(',');
			ResourceValue vo = new ResourceValue();
			
			vo.id = int.Parse(reward[1]);
			vo.num = int.Parse(reward[2]);
			switch (int.Parse(reward[0]))
			{
			case 1:
				vo.ctype = "item";
				break;
			case 2:
				vo.ctype = "item_freagment";
				break;
			case 3:
				vo.ctype = "treasure";
				break;
			case 4:
				vo.ctype = "treasure_freagment";
				break;
			case 5:
				vo.ctype = "dress";
				break;
			case 6:
				vo.ctype = "item_consume";
				break;
			case 7:
				vo.ctype = "hero";
				break;
			case 8:
				vo.ctype = "hero_fragment";
				break;
			case 9:
				vo.ctype = "resource";
				break;
			case 10:
				vo.ctype = "star_gift";
				break;
			case 11:
				vo.ctype = "box";
				break;
			case 12:
				vo.ctype = "genuine_energy";
				break;
			}
			rewardList.Add(vo.ToValue());
		}
		return rewardList;
	}
}
