/*
 * Builds a smelt selection of one kind of material (hero, equipment or treasure) and sends it
 * through DragonModel.DoStartSmeltRequest. A tab button fills the selection from the player's
 * eligible items, lowest quality first, up to five. Tapping a material slot opens
 * DragonSelectController instead, and its OnSmelt callback replaces the selection. Both paths
 * refresh the DragonMaterial slots through SetMaterial and rebuild mSmelt_list and mType from
 * mSelectItems, while mMajorType decides which item class SetMaterial and SetTips read. A selected
 * item of quality 5 or more sets mNeedTip so the smelt asks for confirmation; OnStartSmeltResult
 * empties everything through Clean.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic ;
using System ;
using System.Linq;

//熔炼控制器
public class DragonSmeltController : Controller 
{
	private UIButton mBtnExplain ;
	private DragonSmeltExplainController mExplain ;
	/// <summary>
	/// Starts as the hero category, which OnClickRender passes to the picker if no tab has been
	/// used yet.
	/// </summary>
	private int mMajorType = (int)ItemMajorType.MT_HERO_BACKUP;
	private GameObject mMaterials ;
	private DragonMaterial[] mMaterialRenders ;
	private UIButton mBtnSmelt ;
	private UISprite mBg ;
	private UIButton mBtnHero ;
	private UIButton mBtnEquip ;
	private UIButton mBtnTreasure ;
	private UIButton mBtnShop;
	private DragonModel mDragonModel ;
	
	/// <summary>
	/// Current materials, all of one class (HeroValue, CopyEquipValue or TreasureValue); the tab
	/// methods top it up to at most five.
	/// </summary>
	private ArrayList mSelectItems ;
	private int mType ;
	/// <summary>
	/// Ids sent to the server, each followed by a comma, including the last.
	/// </summary>
	private String mSmelt_list = string.Empty ;
	private String mStrNeedTips = string.Empty;
	private String mStrDesc= string.Empty;
	private String mStrEnd = string.Empty;
	/// <summary>
	/// 1 when any selected item has quality 5 or more, which makes OnClickSmelt show a confirm
	/// alert first.
	/// </summary>
	private int mNeedTip ;
	protected override void Start () {
		base.Start() ;
		//调整位置
		Transform _bottom = UnityHelper.Get<Transform>(transform,"Bottom");
		// Anchors the tab bar 180 units above the bottom edge: with a RealHeight of 960 it sits at
		// y = -780.
		_bottom.localPosition = new Vector3(0,- Config.RealHeight + 180 ,0);

		mDragonModel = ModelManager.GetModel<DragonModel>() ;
		//帮助
		mBtnExplain = UnityHelper.Get<UIButton>(transform,"Border/BtnExplain");
		mExplain = UnityHelper.Get<DragonSmeltExplainController>(transform,"Explain") ;
		EventDelegate.Add(mBtnExplain.onClick,OnClickExplain) ;

		//熔炼
		mBtnSmelt =  UnityHelper.GetButton(transform,"Materials/BtnSmelt") ;
		// Stays disabled until a tab or the picker yields at least one item.
		mBtnSmelt.isEnabled = false;
		EventDelegate.Add(mBtnSmelt.onClick,OnClickSmelt) ;

		//选择
		mMaterials = UnityHelper.GetObject(transform,"Materials") ;
		mMaterialRenders = mMaterials.GetComponentsInChildren<DragonMaterial>() ;
		for(int i = 0 ; i < mMaterialRenders.Length ;i++){
			UIEventListener.Get(mMaterialRenders[i].gameObject).onClick = OnClickRender ;
		}
		//英雄标签
		mBtnHero =  UnityHelper.GetButton(transform,"Bottom/BtnHero") ;
		EventDelegate.Add(mBtnHero.onClick,OnClickHero) ;

		//装备标签
		mBtnEquip =  UnityHelper.GetButton(transform,"Bottom/BtnEquip") ;
		EventDelegate.Add(mBtnEquip.onClick,OnClickEquip) ;

		//宝物标签
		mBtnTreasure =  UnityHelper.GetButton(transform,"Bottom/BtnTreasure") ;
		EventDelegate.Add(mBtnTreasure.onClick,OnClickTreasure) ;
		
		//商店
		mBtnShop = UnityHelper.GetButton(transform,"Border/BtnShop") ;
		EventDelegate.Add(mBtnShop.onClick,OnClickShop) ;
		
		mSelectItems = new ArrayList();
		mBg = UnityHelper.GetSprite(transform,"Materials/Bg");
	}
	/// <summary>
	/// 调用dragonWindor.SetVisible传入false （用于装备界面隐藏熔炼界面的熔炼按钮跟底盘）
	/// </summary>
	public void SetVisible(bool visible)
	{
		// When the panel is inactive the call is ignored, so hiding has to be requested while it
		// is shown.
		if(gameObject.activeSelf)
		{
			mBtnSmelt.gameObject.SetActive(visible);
			mBg.gameObject.SetActive(visible);
		}
	}
	private void OnClickShop(){
		AudioManager.GetInstance().PlaySound("icon_button");
		ModuleManager.Show("SecretStore");
	}
	private void OnClickHero(){
		AudioManager.PlayButtonSound() ;
		//先判断选择的与标签是否一致需不
			if(mSelectItems.Count >= 1)
			{
				if(mSelectItems[0] is CopyEquipValue || mSelectItems[0] is TreasureValue)
				{
					mSelectItems.Clear();
				}
			}
		mBtnSmelt.isEnabled = false ;
		mType = DragonModel.TYPE_HERO ;
		// Id list and tips are rebuilt from scratch below, since SetMaterial sets mNeedTip again
		// for each quality-5 item.
		mSmelt_list = string.Empty ;
		mStrNeedTips = string.Empty;
		mMajorType = (int)ItemMajorType.MT_HERO_BACKUP;
		mNeedTip = 0 ;
		GlobalModel gm = ModelManager.GetModel <GlobalModel>() ;
		List<HeroValue> tempList = new List<HeroValue>();
		List<HeroValue> _backs = gm.Heroes;
		foreach(HeroValue hv in _backs)
		{
			XmlHero xh = XmlModel.Get<XmlHero>(hv.hero_id);
			// Eligible heroes are on the backup position, not relived, quality 4 or more and
			// decomposable. One already in the selection (same htid) is removed again so it is not
			// added twice.
			if(hv.is_on == (int)PosMap.BACKUP && hv.relive_level == 0 && xh.quality >= 4 && xh.decompose_able == 1)
			{
				tempList.Add(hv);
				for (int i = 0;i < mSelectItems.Count; i++) 
				{
					if(mSelectItems[i] != null)
					{
						HeroValue hero = mSelectItems[i] as HeroValue;
						if(hero.htid == hv.htid)
							tempList.Remove(hv);
					}					
				}
				
			}
		}
		// Ascending by qualifications, so the weakest heroes fill the free slots first.
		IOrderedEnumerable<HeroValue> temp = from hv in tempList
		orderby XmlModel.Get<XmlHero>(hv.hero_id).qualifications
		select hv;
		ArrayList sortedList = new ArrayList();
		foreach(HeroValue value in temp)
		{
			sortedList.Add(value);
		}
		
		
		// Takes only as many as there are free slots: with 2 selected and 7 candidates, 3 are
		// appended.
		int _length = tempList.Count;
		if(tempList.Count> 5 - mSelectItems.Count)
			_length =  5 - mSelectItems.Count;
		
		for(int i = 0 ;i < _length; i++)
		{
			mSelectItems.Add(sortedList[i]);
		}
		// Slots beyond the selection are cleared with null data.
		for(int i = 0 ;i < mMaterialRenders.Length ; i++){
			if(mSelectItems != null && i < mSelectItems.Count)
				SetMaterial(i);
			else
				mMaterialRenders[i].SetData(null) ;
		}
		for(int i = 0 ; i < mSelectItems.Count; i ++)
		{
			HeroValue hero = mSelectItems[i] as HeroValue;
			if(hero != null)
			{
				mSmelt_list += hero.htid +",";
			}
		}
		// With nothing eligible an alert is shown and the smelt button stays disabled.
		if (mSelectItems.Count <= 0)
		{
			LabelAlert.Show("目前没有符合熔炼条件的英雄",null);
		} 
		else
		{
			mBtnSmelt.isEnabled = true ;
		}
	}
	private void OnClickEquip(){
		AudioManager.PlayButtonSound() ;
		//先判断选择的与标签是否一致需不
			if(mSelectItems.Count >= 1)
			{
				if(mSelectItems[0] is HeroValue || mSelectItems[0] is TreasureValue)
				{
					mSelectItems.Clear();
				}
			}
		mBtnSmelt.isEnabled = false ;
		mType = DragonModel.TYPE_EQUIP ;
		mSmelt_list = string.Empty ;
		mStrNeedTips = string.Empty;
		mMajorType =(int) ItemMajorType.MT_BACKUP;
		mNeedTip = 0 ;
		GlobalModel gm = ModelManager.GetModel <GlobalModel>() ;
		List<CopyEquipValue> tempList = new List<CopyEquipValue>() ;
		List<EquipValue> _equips = gm.GetBackupEquips() ;
		foreach(EquipValue equip in _equips)
		{
			if(XmlModel.Get<XmlItemArm>(equip.item_id).decompose_able == 1)
			{
				// Each backup equip is wrapped in a new CopyEquipValue, the class the selection
				// and SetMaterial expect for equipment; duplicates are matched by etid.
				CopyEquipValue ev = new CopyEquipValue() ;
				ev.copy(equip); 
				tempList.Add(ev);

				for (int i = 0; i < mSelectItems.Count; i++) 
				{
					if(mSelectItems[i] != null)
					{
						CopyEquipValue equip1 = mSelectItems[i] as CopyEquipValue;
						if(equip1.etid == ev.etid){
							tempList.Remove(ev);
						}
					}					
				}
			}
		}
		// Lowest item quality first.
		IOrderedEnumerable<CopyEquipValue> temp = from ev in tempList
		orderby XmlModel.Get<XmlItemArm>(ev.item_id).quality ascending
		select ev;
		ArrayList sortedList = new ArrayList();
		foreach(CopyEquipValue value in temp)
		{
			sortedList.Add(value);
		}
		int _length = tempList.Count;
		if(tempList.Count > 5 - mSelectItems.Count)
			_length =  5 - mSelectItems.Count;
		
		for(int i = 0 ;i < _length; i++)
		{
			mSelectItems.Add(sortedList[i]);
		}
		for(int i = 0 ;i < mMaterialRenders.Length ; i++){
			if(mSelectItems != null && i < mSelectItems.Count)
				SetMaterial(i);
			else
				mMaterialRenders[i].SetData(null) ;
		}
		for(int i = 0 ; i < mSelectItems.Count; i ++)
		{
			CopyEquipValue equip = mSelectItems[i] as CopyEquipValue;
			if(equip != null)
			{
				mSmelt_list += equip.etid +",";
			}
		}
		if (mSelectItems.Count <= 0)
		{
			LabelAlert.Show("目前没有符合熔炼条件的装备",null);
		} 
		else
		{
			mBtnSmelt.isEnabled = true ;
		}
	}

	private void OnClickTreasure(){
		AudioManager.PlayButtonSound() ;
		//先判断选择的与标签是否一致需不
		//清除选择列表
		if(mSelectItems.Count >= 1)
		{
			if(mSelectItems[0] is HeroValue || mSelectItems[0] is CopyEquipValue)
			{
				mSelectItems.Clear();
			}
		}
		mBtnSmelt.isEnabled = false ;
		mType = DragonModel.TYPE_TREASURE ;
		mSmelt_list = string.Empty ;
		mStrNeedTips = string.Empty;
		mMajorType = (int)ItemMajorType.MT_TREASURE;
		mNeedTip = 0 ;
		GlobalModel gm = ModelManager.GetModel <GlobalModel>() ;
		List<TreasureValue> tempList = new List<TreasureValue>() ;
		List<TreasureValue> _treasures = gm.Treasures;
		// Unlike the other tabs, the treasure tab always starts from an empty selection, so up to
		// five treasures are chosen fresh each time.
		mSelectItems.Clear();
		//一次最多只能放5个 从上到下走 
		//1.压宝物的数据需要先清空掉 ，然后选
		foreach(TreasureValue tv in _treasures)
		{
			//hpos ==0 表示备用 而不是放在父窗口
			if(tv.hpos == 0 && tv.refine == 0  && XmlModel.Get<XmlItemTreasure>(tv.item_id).quality >= 5 && XmlModel.Get<XmlItemTreasure>(tv.item_id).can_smelt == 1)
			{
				tempList.Add(tv) ;

				for (int i = 0; i < mSelectItems.Count; i++) 
				{
					if(mSelectItems[i] != null){
						TreasureValue treas = mSelectItems[i] as TreasureValue;
						if(treas.etid == tv.etid){
							tempList.Remove(tv);
						}
					}
				}
			}
		}
		IOrderedEnumerable<TreasureValue> temp = from ev in tempList
		orderby XmlModel.Get<XmlItemTreasure>(ev.item_id).quality ascending
		select ev;
		ArrayList sortedList = new ArrayList();
		foreach(TreasureValue value in temp)
		{
			sortedList.Add(value);
		}
		int _length = tempList.Count;
		if(tempList.Count > 5 - mSelectItems.Count)
			_length =  5 - mSelectItems.Count;
		
		for(int i = 0 ;i < _length; i++)
		{
			mSelectItems.Add(sortedList[i]);
		}
		for(int i = 0 ;i < mMaterialRenders.Length ; i++){
			if(mSelectItems != null && i < mSelectItems.Count)
				SetMaterial(i);
			else
				mMaterialRenders[i].SetData(null) ;
		}
		for(int i = 0 ; i < mSelectItems.Count; i ++)
		{
			TreasureValue treasure = mSelectItems[i] as TreasureValue;
			if(treasure != null)
			{
				mSmelt_list += treasure.etid +",";
			}
		}
		if (mSelectItems.Count <= 0)
		{
			LabelAlert.Show("目前没有符合熔炼条件的宝物",null);
			return ;
		} 
		else
		{
			mBtnSmelt.isEnabled = true ;
		}
	}
	public void OnStartSmeltResult()
	{
		Clean() ;
	}
	private void OnClickSmelt(){

		// With a quality-5 item chosen, the player confirms first; otherwise the smelt runs at
		// once, as on the yes answer.
		if(mNeedTip == 1){
			
		 	Alert.Show(mStrDesc + mStrNeedTips + mStrEnd,"提示",(ushort)DetailPLForm.PL_YES,null,DoSmelt);
		}else{
			DoSmelt((uint)DetailPLForm.PL_YES);
		}
	}
	private void DoSmelt(uint detail){
		// Only the yes answer sends the request; any other answer leaves the selection as it is.
		if(detail == (int)DetailPLForm.PL_YES)
		{
			ASObject send = new ASObject ();
			// type tells the server which kind of item the comma list names.
			send ["type"] = mType ;
			send ["smelt_list"] = mSmelt_list ;
			mDragonModel.DoStartSmeltRequest(send) ;
		}
	}
	
	private void OnClickRender(GameObject go){
		// The picker gets the live selection and calls OnSmelt with tag "Smelt", the chosen
		// category as sender and an ArrayList of items.
		DragonSelectController.Show(mMajorType,OnSmelt,"Smelt",mSelectItems) ;
	
	}
	
	private void OnSmelt(string type,object sender, object data){
		if(type == "Smelt"){
			//清除原来数据
			mSmelt_list = string.Empty;
			mStrNeedTips = string.Empty;
			// mType stays 0 if the category matches none of the three branches below.
			mType = 0;
			mNeedTip = 0;
			// The selection becomes a new list holding copies of the picker's entries, so the
			// picker's ArrayList itself is not kept; sender gives the new category.
			mSelectItems = new ArrayList();
			
			ArrayList items = (ArrayList)data;
			for(int i = 0; i< items.Count;i++)
			{
				mSelectItems.Add(items[i]);
			}
			mMajorType = (int)sender;
			// Enabled only when the picker returns items.
			mBtnSmelt.isEnabled = items.Count > 0 ;
			
			if(mMajorType == (int)ItemMajorType.MT_HERO_BACKUP)
			{
				for(int i = 0 ;i < mMaterialRenders.Length ; i++){
					if(mSelectItems != null && i < mSelectItems.Count)
						SetMaterial(i);
					else
						mMaterialRenders[i].SetData(null) ;
				}
				mType = DragonModel.TYPE_HERO ;
				for(int i = 0 ; i < mSelectItems.Count; i ++)
				{
					HeroValue hero = mSelectItems[i] as HeroValue;
					if(hero != null)
					{
						mSmelt_list += hero.htid +",";
					}
				}
			}
			if(mMajorType == (int)ItemMajorType.MT_BACKUP )
			{
				for(int i = 0 ;i < mMaterialRenders.Length ; i++){
					if(mSelectItems != null && i < mSelectItems.Count)
						SetMaterial(i);
					else
						mMaterialRenders[i].SetData(null) ;
				}
				mType = DragonModel.TYPE_EQUIP ;
				for(int i = 0 ; i < mSelectItems.Count; i ++)
				{
					CopyEquipValue equip = mSelectItems[i] as CopyEquipValue;
					if(equip != null)
					{
						mSmelt_list += equip.etid +",";
					}
				}
			}
			if(mMajorType == (int)ItemMajorType.MT_TREASURE)
			{
				for(int i = 0 ;i < mMaterialRenders.Length ; i++){
					if(mSelectItems != null && i < mSelectItems.Count)
						SetMaterial(i);
					else
						mMaterialRenders[i].SetData(null) ;
				}
				mType = DragonModel.TYPE_TREASURE ;
				for(int i = 0 ; i < mSelectItems.Count; i ++)
				{
					TreasureValue treasure1 = mSelectItems[i] as TreasureValue;
					if(treasure1 != null)
					{
						mSmelt_list += treasure1.etid +",";
					}
				}
			}
		}
	}
	
	private void OnClickExplain(){
		AudioManager.GetInstance().PlaySound("icon_button");
		mExplain.gameObject.SetActive(true) ;
	}
	
	//清空选择队列 
	public void Clean(){
		// A Unity object tests false when it is missing, so the slot reset is skipped if Start has
		// not found the button.
		if(mBtnSmelt)
		{
			mBtnSmelt.isEnabled = false ;
			for(int i = 0 ;i < mMaterialRenders.Length  ;i ++){
				mMaterialRenders[i].SetData(null);
			}
		}
		this.mSelectItems.Clear();
		mStrNeedTips = string.Empty;
		mStrDesc =string.Empty;
		mStrEnd = string.Empty ;
		mNeedTip = 0 ;
	}
	
	/// <summary>
	/// Fills slot i from mSelectItems[i], read as the class that matches mMajorType; an item of
	/// another class casts to null and leaves the slot untouched. Each item of quality 5 or more
	/// turns on the confirm and adds its name to the tips.
	/// </summary>
	private void SetMaterial(int i)
	{
		if(mMajorType == (int)ItemMajorType.MT_HERO_BACKUP)
		{
			HeroValue hv = mSelectItems[i] as HeroValue;
			if(hv != null)
			{
				mMaterialRenders[i].SetData(hv) ;
				if(XmlModel.Get<XmlHero>(hv.hero_id).quality >= 5)
				{
					mNeedTip = 1;
					SetTips(hv.hero_id) ;
				}
			}
		}
		if(mMajorType == (int)ItemMajorType.MT_BACKUP)
		{
			CopyEquipValue ev = mSelectItems[i] as CopyEquipValue;
			if(ev != null){
				mMaterialRenders[i].SetData(ev) ;
				if(XmlModel.Get<XmlItemArm>(ev.item_id).quality >= 5)
				{
					mNeedTip = 1;
					SetTips(ev.item_id);
				}
			}
		}
		if(mMajorType == (int)ItemMajorType.MT_TREASURE)
		{
			TreasureValue tv = mSelectItems[i] as TreasureValue ;
			if(tv != null){
				mMaterialRenders[i].SetData(tv) ;
				if(XmlModel.Get<XmlItemTreasure>(tv.item_id).quality >= 5)
				{
					mNeedTip = 1;
					SetTips(tv.item_id) ;
				}
			}
		}
	}
	
	/// <summary>
	/// Builds the confirm text shown as mStrDesc + mStrNeedTips + mStrEnd. The description and the
	/// closing line depend only on the category and are overwritten on each call. Each item's name,
	/// coloured by its quality, is appended with a trailing comma.
	/// </summary>
	private void SetTips(int id)
	{
		if(mMajorType == (int)ItemMajorType.MT_HERO_BACKUP)
		{
			mStrDesc = "你要熔炼的是"+ColorConfig.OrangeString+"5星[-]英雄\n";
			mStrNeedTips += ColorConfig.FormatText("["+XmlModel.Get<XmlHero>(id).name +"]",
			                                       ColorConfig.GetColorStr(XmlModel.Get<XmlHero>(id).quality)) + ",";
			mStrEnd = "\n多余的英雄可用于同名英雄的进阶，确定要熔炼吗?";
		}
		if(mMajorType == (int)ItemMajorType.MT_BACKUP)
		{
			mStrDesc = "你要熔炼的是"+ColorConfig.OrangeString+"5星[-]装备\n";
			mStrNeedTips += ColorConfig.FormatText("["+XmlModel.Get<XmlItemArm>(id).name +"]",
			                                       ColorConfig.GetColorStr(XmlModel.Get<XmlItemArm>(id).quality)) + ",";
			mStrEnd = "\n熔炼后可获得洗练石，是否要熔炼?";
		}
		if(mMajorType == (int)ItemMajorType.MT_TREASURE)
		{
			mStrDesc = "你要熔炼的是"+ColorConfig.OrangeString+"5星[-]宝物\n";
			mStrNeedTips += ColorConfig.FormatText("["+XmlModel.Get<XmlItemTreasure>(id).name +"]",
			                                       ColorConfig.GetColorStr(XmlModel.Get<XmlItemTreasure>(id).quality)) + ",";
			mStrEnd = "\n熔炼后可获得精炼5星宝物的宝物精华，是否要熔炼?";
		}
	}
}
