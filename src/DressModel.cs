/*
 * Holds the equipped dress and the sorted spare dresses as a lazily loaded cache over GlobalModel,
 * and sends setup and setdown requests over the socket. On a successful reply, each returned dress
 * is written into GlobalModel, the cache is cleared, and then observers are notified. Because of
 * that order, their handlers re-read fresh data through the getters. GlobalModel is also told
 * "UpdateUserImage".
 */
using System.Collections.Generic;

/// <summary>
/// 装束数据模型
/// </summary>
public class DressModel : Model
{
    private EquipDressValue mSetupDress;
    private ListCollection mBackupDresses;
    private GlobalModel mGlobalModel;
    private SocketManager mSocketManager;

    public DressModel()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(3, 10, SetupDressCallback, true);
        mSocketManager.RegisterCallback(3, 11, SetdownDressCallback, true);
    }

    #region 设置装束

    private void SetupDressCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            var dresses = ObjectHelper.Get<List<EquipDressValue>>(response["dressList"]);
            for (int i = 0; i < dresses.Count; i++)
            {
                mGlobalModel.UpdateEquipDress(dresses[i]);
            }
            // Clear must come before the notification. DressController's handler calls
            // GetSetupDress and would otherwise get the old cached value.
            this.Clear();
            NotifyAnObserver("SetupSucceed");
            mGlobalModel.NotifyAnObserver("UpdateUserImage");
        }
    }

    public void DoSetup(int tid)
    {
        ASObject data = new ASObject();
        data["etid"] = tid;
        mSocketManager.PushMessage(3, 10, data);
    }

    #endregion

    #region 卸下装束

    private void SetdownDressCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            var dresses = ObjectHelper.Get<List<EquipDressValue>>(response["dressList"]);
            for (int i = 0; i < dresses.Count; i++)
            {
                mGlobalModel.UpdateEquipDress(dresses[i]);
            }
            this.Clear();
            NotifyAnObserver("SetdownSucceed");
            mGlobalModel.NotifyAnObserver("UpdateUserImage");
        }
    }

    public void DoSetdown(int tid)
    {
        ASObject data = new ASObject();
        data["etid"] = tid;
        mSocketManager.PushMessage(3, 11, data);
    }

    #endregion

    /// <summary>
    /// 清除所有数据
    /// </summary>
    public void Clear()
    {
        // Both caches are reloaded from GlobalModel on the next getter call.
        mSetupDress = null;
        mBackupDresses = null;
    }

    /// <summary>
    /// 获取已设置的装束
    /// </summary>
    public EquipDressValue GetSetupDress() 
    {
        if (mSetupDress == null)
        {
            mSetupDress = mGlobalModel.GetSetupDress();
        }
        return mSetupDress;
    }

    /// <summary>
    /// 获取备用装束
    /// </summary>
    public ListCollection GetBackupDresses()
    {
        // The list is built once per cache lifetime: the one from GlobalModel is sorted with
        // EquipDressValueComparer and then wrapped. Later calls return the same ListCollection
        // until Clear.
        if (mBackupDresses == null)
        {
            var dresses = mGlobalModel.GetBackupDresses();
            dresses.Sort(EquipDressValueComparer.Instance);
            mBackupDresses = new ListCollection(dresses);
        }
        return mBackupDresses;
    }
}
