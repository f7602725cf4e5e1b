/*
 * Drives the attack panel of a dragon boss battle. Its buttons for attack, auto attack, revive and
 * inspire each send a request through DragonBossBattleModel, and the model's named notifications
 * call back here to update labels. Most handlers read and change the DragonBossBattleVO held in
 * mData, so CommitData must supply it before any click or result arrives. While the player is dead
 * (cold_time above zero), a timer countdown replaces the attack button text until it reaches zero
 * or a revive result stops it.
 */
using UnityEngine;
using System;

public class DragonBossBattleAttack : UIScriptBehaviour
{
	private UIButton mBtnAttack ;
	private UILabel mLblBtnAttack ;
	private UIButton mBtnAuto ;
	
	private UIButton mBtnRevive ;
	private UILabel mLblReGold ;
	
	private UIButton mBtnBuff ;
	private UILabel mLblGold ;
	
	private UILabel mLblBuff ;
	private UILabel mLblDanger ;
	private UILabel mLblRank ;
	
	private UILabel mLblAutoSelect ;
	private UILabel mLblAutoNormal ;
	
	private DragonBossBattleModel mDragonBossBattleModel ;
	
	/// <summary>
	/// Revives bought since the last CommitData; each one raises the shown revive price by 10.
	/// </summary>
	private int mReviveNum;      
	protected override void Start()
	{
		mDragonBossBattleModel = ModelManager.GetModel<DragonBossBattleModel>() ;
		mDragonBossBattleModel.AddObserver("FamilyInspirProcResule", OnFamilyInspirProcResule);
		mDragonBossBattleModel.AddObserver("FamilyDragonDecColdResule", OnFamilyDragonDecColdResule);
		mDragonBossBattleModel.AddObserver("FamilyDragonAutoAttackResult", OnFamilyDragonAutoAttackResult);
		mDragonBossBattleModel.AddObserver("StopDragonAutoAttackResult", OnStopDragonAutoAttackResult);
		
		//攻击
		mBtnAttack = UnityHelper.GetButton(transform,"Button/BtnAttack") ;
		EventDelegate.Add(mBtnAttack.onClick,OnClickAttack) ;
		mLblBtnAttack = mBtnAttack.GetComponentInChildren<UILabel>() ;
		mBtnAuto = UnityHelper.GetButton(transform,"Button/BtnAutoAttack") ;
		EventDelegate.Add(mBtnAuto.onClick,OnClickAuto) ;
		
		//复活
		mBtnRevive = UnityHelper.GetButton(transform,"Button/BtnRevive") ;
		EventDelegate.Add(mBtnRevive.onClick,OnClickRevive) ;
		mLblReGold = UnityHelper.GetLabel(mBtnRevive,"LabelGold") ;
		
		//鼓舞
		mBtnBuff = UnityHelper.GetButton(transform,"BuffBtn/BtnBuffG");
		EventDelegate.Add(mBtnBuff.onClick,OnClickBuff);
		mLblGold = UnityHelper.GetLabel(transform,"BuffBtn/Gold/LabelGold");
		
		mLblBuff = UnityHelper.GetLabel(transform,"Label/LabelBuff");
		mLblDanger = UnityHelper.GetLabel(transform,"Label/LabelDangerDesc");
		mLblRank = UnityHelper.GetLabel(transform,"Label/LabelRank");
		
		mLblAutoSelect = UnityHelper.GetLabel(mBtnAuto,"LabelSelect");
		mLblAutoNormal = UnityHelper.GetLabel(mBtnAuto,"LabelNormal");
		base.Start();
	}
	private void OnDestroy()
	{
		if(mDragonBossBattleModel != null)
		{
			mDragonBossBattleModel.RemoveObserver("FamilyInspirProcResule", OnFamilyInspirProcResule);
			mDragonBossBattleModel.RemoveObserver("FamilyDragonDecColdResule", OnFamilyDragonDecColdResule);
			mDragonBossBattleModel.RemoveObserver("FamilyDragonAutoAttackResult", OnFamilyDragonAutoAttackResult);
			mDragonBossBattleModel.RemoveObserver("StopDragonAutoAttackResult", OnStopDragonAutoAttackResult);
			mDragonBossBattleModel = null;
			UpdateManager.GetInstance ().RemoveTimerHandler(TimeHandler);
		}
	}
	//自动攻击请求回调
	private void OnFamilyDragonAutoAttackResult(object data)
	{
		// The auto flag changes only here and in the stop callback, so the labels follow the
		// server reply rather than the click.
		DragonBossBattleVO vo = (DragonBossBattleVO)mData;
		vo.auto_attack = 1;
		mLblAutoNormal.gameObject.SetActive(false);
		mLblAutoSelect.gameObject.SetActive(true);
	}
	//停止自动攻击请求回调
	private void OnStopDragonAutoAttackResult(object data)
	{
		DragonBossBattleVO vo = (DragonBossBattleVO)mData;
		vo.auto_attack = 0;
		mLblAutoSelect.gameObject.SetActive(false);
		mLblAutoNormal.gameObject.SetActive(true);
	}
	//鼓舞
	private void OnFamilyInspirProcResule(object data)
	{
		DragonBossBattleVO vo = (DragonBossBattleVO)mData;
		// The boss config row is looked up by boss_id minus a fixed offset; its add_per and price
		// fields drive the rest of this handler.
		XmlBoss boss = XmlModel.Get<XmlBoss>(vo.boss_id - 15251);
		
		// The count rises whether or not the inspire succeeds, so the price tier advances on every
		// attempt.
		vo.inspir_proc ++;
		
		ASObject aso = (ASObject)data;
		if((int)aso["suc_flag"] == 1)
		{
			vo.ht_add += boss.add_per;
			LabelAlert.Show("鼓舞成功,为全帮派参战成员提升了"+boss.add_per+"%伤害",null);
		}
		else
		{
			LabelAlert.Show("主人不给力啊，鼓舞未起效果",null);
		}
		mLblBuff.text = "伤害加成："+vo.ht_add+"%";
		mLblBuff.MakePixelPerfect();
		
		// price holds '|'-separated tiers, each a ','-separated record whose third field is the
		// gold shown. The tier index is the new inspire count, or 2 once the count is no longer
		// below the tier count. With three tiers, after the third attempt inspir_proc is 3, so
		// tier 2 is used again.
		string[] price = boss.price.Split('|');
		int cost = 0;
		if(price.Length > vo.inspir_proc)
		{
			cost = vo.inspir_proc;
		}
		else
		{
			cost = 2;
		}
		
		string[] need = price[cost].Split(',');
		
		mLblGold.text = need[2];
		mLblGold.MakePixelPerfect();
	}
	//复活请求回调
	private void OnFamilyDragonDecColdResule(object data)
	{

		mReviveNum++;
		UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
		DragonBossBattleVO vo = (DragonBossBattleVO)mData;
		vo.cold_time = 0;
		mLblBtnAttack.text = "攻击";
		mBtnRevive.isEnabled = false;
		// Cost is reset_proc plus 10 per revive since CommitData, capped at 50. With reset_proc
		// 20, the first revive shows 30, the second 40, and the third and later ones 50.
		int needGold = vo.reset_proc;
		needGold = needGold + 10 * mReviveNum;
		needGold = needGold > 50? 50 : needGold;
		mLblReGold.text = needGold.ToString();
		mLblReGold.MakePixelPerfect();
	}
	//开始挑战
	private void OnClickAttack()
	{
		AudioManager.PlayButtonSound();
		DragonBossBattleVO vo = (DragonBossBattleVO)mData;
		// Attacking is allowed only once the revive countdown has run out; otherwise the player is
		// told they are dead and must wait.
		if(vo.cold_time <= 0)
		{
			mDragonBossBattleModel.DoBeginFamilyDragonFightRequest();
		}
		else
		{
			LabelAlert.Show("主人您已阵亡，请等候复活时间",null);
		}
	}
	//自动攻击
	private void OnClickAuto()
	{
		AudioManager.PlayButtonSound();
		DragonBossBattleVO vo = (DragonBossBattleVO)mData;
		if(vo.auto_attack == 1)
		{
			mDragonBossBattleModel.DoStopDragonAutoAttackRequest();
		}
		else
		{
			mDragonBossBattleModel.DoFamilyDragonAutoAttackRequest();
		}
	}
	//复活
	private void OnClickRevive()
	{
		AudioManager.PlayButtonSound();
		mDragonBossBattleModel.DoFamilyDragonDecColdRequest();
	}
	//鼓舞
	private void OnClickBuff()
	{
		AudioManager.PlayButtonSound();
		ASObject aso = new ASObject();
		aso ["proc_type"] = 2;
		mDragonBossBattleModel.DoFamilyInspirProcRequest(aso);
	}
	protected override void CommitData()
	{
		base.CommitData ();
		if(mData != null)
		{
			DragonBossBattleVO vo = (DragonBossBattleVO)mData;
			mReviveNum = 0;
			// Removing first keeps a recommit from leaving an earlier countdown registered next to
			// the new one.
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			mLblBuff.text = "伤害加成："+vo.ht_add+"%";
			mLblBuff.MakePixelPerfect();
			// Damage share is self_hurt[1] as a percentage of max_boss_hp, rounded to two places;
			// a nonzero share that rounds to 0.00 is shown as 0.01. For 30 damage on 1,000,000 HP
			// the share is 0.003, which displays as 0.01%; 12,345 damage shows 1.23%.
			decimal hurtPer = Math.Abs(Math.Round((decimal)vo.self_hurt[1] * 100 / (decimal)vo.max_boss_hp , 2));
			string str = hurtPer.ToString("0.00") == "0.00" && vo.self_hurt[1] != 0? "0.01" : hurtPer.ToString("0.00");
			mLblDanger.text = "已攻击"+vo.self_hurt[0] +"次,共造成伤害"+vo.self_hurt[1]+"("+ str + "%)";
			mLblDanger.MakePixelPerfect();
			mLblRank.text = "伤害排名："+vo.self_hurt[2];
			mLblRank.MakePixelPerfect();
			
			mLblGold.text = vo.consume.ToString();
			mLblGold.MakePixelPerfect();
			if(vo.cold_time > 0)
			{
				mLblBtnAttack.text = FormatTime(vo.cold_time);
				UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1f, -1);
			}
			else
			{
				mLblBtnAttack.text = "攻击";
				mBtnRevive.isEnabled = false;
			}
			mLblAutoSelect.gameObject.SetActive(false);
			mLblAutoNormal.gameObject.SetActive(false);
			if(vo.auto_attack == 1)
			{
				mLblAutoSelect.gameObject.SetActive(true);
			}
			else
			{
				mLblAutoNormal.gameObject.SetActive(true);
			}
			mLblReGold.text = vo.reset_proc.ToString();
			mLblReGold.MakePixelPerfect();
		}
	}
	/// <summary>
	/// Each tick takes one from cold_time, shows it as mm:ss and enables revive. At zero or below
	/// it removes itself, restores the Attack text and disables revive, so revive can only be used
	/// while dead.
	/// </summary>
	private void TimeHandler()
	{
		DragonBossBattleVO vo = (DragonBossBattleVO)mData;
		vo.cold_time --;
		mLblBtnAttack.text = FormatTime(vo.cold_time);
		mBtnRevive.isEnabled = true;
		if(vo.cold_time <= 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			mLblBtnAttack.text = "攻击";
			mBtnRevive.isEnabled = false;
		}
	}
	//格式化时间格式
	private string FormatTime(int time)
	{
		int minute = time/60%60;
		int ss = time %60;
		string str = string.Empty ;
		if(minute < 10)
		{
			str += "0";
		}
		str += minute+":";
		if(ss < 10)
		{
			str += "0";
		}
		str += ss;
		return str;
	}
}
