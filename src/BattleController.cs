using UnityEngine;

/// <summary>
/// Stand-in for the game's battle scene, the root of module "Battle" (a renderer that is not rebuilt
/// here): it plays no fight. Given a fight (a BattleFightValue, e.g. a replay), it shows its outcome:
/// victory or defeat, the silver and the lucky rewards where the fight has them. Close goes back to the
/// screen beneath.
/// </summary>
public class BattleController : UIScriptBehaviour
{
    protected override void Start()
    {
        EventDelegate.Add(UnityHelper.GetButton(transform, "Close").onClick, OnClose);
        base.Start();
    }

    protected override void CommitData()
    {
        BattleFightValue fight = mData as BattleFightValue;
        if (fight == null)
        {
            return;
        }
        UnityHelper.GetLabel(transform, "Result").text = fight.win == 1 ? "胜利" : "失败";
        UILabel silver = UnityHelper.GetLabel(transform, "Silver");
        silver.text = "银两 x" + fight.silver;
        silver.gameObject.SetActive(fight.silver > 0);
        UIListContent rewards = UnityHelper.Get<UIListContent>(transform, "Rewards/ListContent");
        rewards.ItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
        rewards.DataProvider = new ListCollection(fight.luckyinfo ?? new ResourceValue[0]);
        rewards.transform.parent.gameObject.SetActive(fight.luckyinfo != null && fight.luckyinfo.Length > 0);
    }

    private void OnClose()
    {
        ModuleManager.Hide(gameObject, true);
    }
}
