/*
 * Fills one row of a damage-to-reward table from an XmlActivityCoins entry, copying its damage
 * rate and coin reward text into two labels found by child path.
 */
using UnityEngine;

/// <summary>
/// 控制行视图
/// </summary>
public class UIDungeonFarmValueItemRenderer : UIItemRenderer {

	UILabel hurtValue;	//伤害
	UILabel rewardValue;	//奖励
	
	/// <summary>
	/// 初始化
	/// </summary>
	protected override void Start()
	{
		this.hurtValue = UnityHelper.GetLabel(transform, "HurtLabel");
		this.rewardValue = UnityHelper.GetLabel(transform, "RewardLabel");
		base.Start();
	}
	
	/// <summary>
	/// 数据变化
	/// </summary>
	protected override void CommitData()
	{
		if(mData != null) {
			XmlActivityCoins vo = (XmlActivityCoins)mData;
			this.hurtValue.text = vo.damage_rate;
			this.rewardValue.text = vo.rewards_coins;
		}
	}
}
