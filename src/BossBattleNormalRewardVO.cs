/*
 * A boss reward push: BossBattleController shows only its reward list, through RewardPopup.
 */
using System.Collections.Generic;

public class BossBattleNormalRewardVO
{
    public int hurt_hp;
    public string kill_name;
    public int order_num;
    public List<ResourceValue> reward;
    public int type;
    public int wish_proc;
}
