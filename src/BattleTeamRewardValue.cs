/*
 * Holds the battle outcome and the rewards to list on the finish screen. AddReward skips null
 * entries, id 0, and bid-9 rewards with ids 99913 to 99919; the model's GetDragon returns that
 * last kind for a separate panel. GetReward returns the first matching id or null.
 */
using System.Collections.Generic;

public class BattleTeamRewardValue {
	public BattleResult result;
	public List<ResourceValue> rewards;
	
	public BattleTeamRewardValue() {
		rewards = new List<ResourceValue>();
	}
	
	public ResourceValue GetReward(int id) {
		for (int i = 0; i < rewards.Count; i++) {
			if (rewards[i].id == id) {
				return rewards[i];
			}
		}
		return null;
	}

	public void AddReward(ResourceValue reward) {
		if (reward == null || reward.id == 0) { return; }
		// 真龙奖杯由客户端进行展示
		if (reward.bid == 9 && (reward.id >= 99913 && reward.id <= 99919)) { return; }
		rewards.Add(reward);
	}

	public void AddReward(ResourceValue[] list) {
		if (list == null) { return; }
		for (int i = 0; i < list.Length; i++) {
			AddReward(list[i]);
		}
	}
}
