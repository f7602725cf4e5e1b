using System.Collections.Generic;

/// <summary>
/// 熔炼数据模型. A smelt (3,30) sends the kind (TYPE_HERO, TYPE_EQUIP or TYPE_TREASURE) and the ids
/// of the items as smelt_list "id,id,...,".
/// </summary>
public class DragonModel : Model
{
    public static int TYPE_HERO = 1;
    public static int TYPE_EQUIP = 2;
    public static int TYPE_TREASURE = 3;

    private GlobalModel mGlobalModel;
    private SocketManager mSocketManager;

    public DragonModel()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(3, 30, StartSmeltCallback, true);
    }

    #region 熔炼

    /// <summary>
    /// On success the smelted items leave the player's heroes (by htid), equipment or treasures (by
    /// etid), the rewards of the reply ("rewards", ResourceValue) are shown and "StartSmeltSucceed"
    /// is told.
    /// </summary>
    private void StartSmeltCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            List<string> ids = new List<string>(request["smelt_list"].ToString().Split(','));
            int type = (int)request["type"];
            if (type == TYPE_HERO)
            {
                mGlobalModel.Heroes.RemoveAll(hero => ids.Contains(hero.htid.ToString()));
            }
            else if (type == TYPE_EQUIP)
            {
                mGlobalModel.Equips.RemoveAll(equip => ids.Contains(equip.etid.ToString()));
            }
            else if (type == TYPE_TREASURE)
            {
                mGlobalModel.Treasures.RemoveAll(treasure => ids.Contains(treasure.etid.ToString()));
            }
            if (response.ContainsKey("rewards"))
            {
                RewardPopup.Show(ObjectHelper.Get<List<ResourceValue>>(response["rewards"]));
            }
            NotifyAnObserver("StartSmeltSucceed");
        }
    }

    public void DoStartSmeltRequest(ASObject data)
    {
        mSocketManager.PushMessage(3, 30, data);
    }

    #endregion
}
