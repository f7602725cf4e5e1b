/*
 * Shows an army group's warehouse and lets the user hand its items out to one member. CommitData
 * fills the reward list from the FamilyWarehouseValue and asks the model for members, which arrive
 * through the "Open_family_member_succ" observer. Picking a member switches to the allocation
 * canvas. From there the item renderers, the amount window and the pending rows all report back
 * through OnEvent, which moves amounts between the source items in mAllRewardList and the pending
 * copies in mAdds. OnSure turns mAdds into the request string sent for mSelAlloID, and the log
 * button asks the model for records that come back through "Get_give_data".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cross;

public class ArmyWarehouse : UIItemRenderer 
{
    private Transform mWarehouseCanvas;//仓库界面
    private UIListContent mAllocationList;//成员列表
    private UIListContent mRewardList;//仓库里有的奖励列表

    private UIButton mAllocationLogBtn;//分配记录按钮

    private ArmyGroupModel mModel;
    private AssignedAmountWin mAssignedAmountWin;

    /// <summary>
    /// Set when a member row raises "Open_warehouse_allocation" and sent as to_userid by OnSure; it
    /// stays 0 until a member is picked.
    /// </summary>
    private int mSelAlloID = 0;//选择分配成员id

    private Transform mAllocationCanvas;//分配界面
    private UIListContent mAllRewardList;//可分配的道具列表
    /// <summary>
    /// Pending allocations, one ResourceValue per item id, each a separate object from the
    /// warehouse item it was taken from; replaced with an empty list on every CommitData.
    /// </summary>
    private ListCollection mAdds = null;//添加的道具列表
    /// <summary>
    /// The warehouse item whose add button was pressed last; the amount window's
    /// "Join_allocation_num" reply is applied to it, so "Join_allocation" must have set it first.
    /// </summary>
    private ResourceValue mAddData = null;
    private UIListLayoutTiled mAddList;//添加的道具列表

    private UIButton mReturnBtn;//返回按钮
    private UIButton mSureBtn;//确定分配按钮

    private AllocationLogWin mLogWin;//分配记录弹窗

    protected override void Start()
    {
        mModel = ModelManager.GetModel<ArmyGroupModel>();

        mWarehouseCanvas=UnityHelper.Get<Transform>(transform,"WarehouseCanvas"); 
        UIPanel panel = UnityHelper.Get<UIPanel>(mWarehouseCanvas, "ScrollView");
        mAllocationList = UnityHelper.Get<UIListContent>(panel, "ListContent");
        mAllocationList.ItemRenderer = AssetManager.LoadAtModule("WarehouseMemberItemRenderer", "ArmyGroup");
        mAllocationList.eventHandler = OnEvent;

        mRewardList = UnityHelper.Get<UIListContent>(mWarehouseCanvas, "RewardCanvas/ScrollView/ListContent");
        mRewardList.ItemRenderer = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        mRewardList.eventHandler = OnEvent; 

        mAllocationLogBtn = UnityHelper.GetButton(mWarehouseCanvas, "AllocationLogBtn");

        mAllocationCanvas = UnityHelper.Get<Transform>(transform, "AllocationCanvas");
        mAllRewardList = UnityHelper.Get<UIListContent>(mAllocationCanvas, "AllRewardCanvas/ScrollView/ListContent");
        mAllRewardList.ItemRenderer = AssetManager.LoadAtModule("AllRewardItemRenderer", "ArmyGroup");
        mAllRewardList.eventHandler = OnEvent;
        mAddList = UnityHelper.Get<UIListLayoutTiled>(mAllocationCanvas, "BomCanvas/ScrollView/ListContent");
        mAddList.ItemRenderer = AssetManager.LoadAtModule("AllocationAddItemRenderer", "ArmyGroup");
        mAddList.EventHandler = OnEvent;
        mAdds = new ListCollection();
        mAddList.DataProvider = mAdds;


        mReturnBtn = UnityHelper.GetButton(mAllocationCanvas, "ReturnBtn");
        mSureBtn = UnityHelper.GetButton(mAllocationCanvas, "SureBtn");

        mAssignedAmountWin = UnityHelper.Get<AssignedAmountWin>(transform,"AssignedAmountWin");
        mAssignedAmountWin.eventHandler = OnEvent;

        mLogWin = UnityHelper.Get<AllocationLogWin>(transform, "AllocationLogWin");
        base.Start();

        // Both observers are removed in OnDestroy; the member list and the log window are filled
        // only when the model raises these notifications.
        mModel.AddObserver("Open_family_member_succ", OnShowMember);
        mModel.AddObserver("Get_give_data", OnShowLog);

        EventDelegate.Add(mReturnBtn.onClick, OnReturn);
        EventDelegate.Add(mSureBtn.onClick, OnSure);
        EventDelegate.Add(mAllocationLogBtn.onClick, OnLog);

        // The product and division are done in integer arithmetic before the result becomes a
        // float, e.g. a 640x1136 screen gives 640*1136/640 = 1136.
        float height = 640 * Screen.height / Screen.width;
        Vector4 newclip = new Vector4();
        Vector4 clip = panel.baseClipRegion;
        newclip.x = clip.x;
        newclip.z = clip.z;
        // Clip height is the scaled screen height minus 440, and its centre is set to minus half
        // of that so the top edge stays at y = 0; for 1136 this gives height 696 centred at -348.
        newclip.w = height - 440;
        newclip.y = -newclip.w / 2;

        panel.baseClipRegion = newclip;
    }

    /// <summary>
    /// mModel is null if Start never ran, so the observers are removed only when they could have
    /// been added.
    /// </summary>
    private void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Open_family_member_succ", OnShowMember);
            mModel.RemoveObserver("Get_give_data", OnShowLog);
        }
    }

    /// <summary>
    /// Each commit returns the view to the warehouse canvas and requests the member list again.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            mWarehouseCanvas.gameObject.SetActive(true);
            mAllocationCanvas.gameObject.SetActive(false);

            FamilyWarehouseValue data = mData as FamilyWarehouseValue;
            mData = data;

            ListCollection listData = new ListCollection();
            for (int i = 0; i < data.itemListVO.Count;++i)
            {
                listData.Add(data.itemListVO[i].ToValue());
            }
            mRewardList.DataProvider = listData;

            mModel.OnOpenFamilyMember();

            //每次重新打开界面，添加删除列表置新
            mAdds = new ListCollection();
            mAddList.DataProvider = mAdds;
        }
    }

    private void OnEvent(string type, object data) 
    {
        switch (type)
        {
            case "clickGoodsItem":
                if (data != null)
                {
                    UIGoodsItemRenderer.ShowItem(data);
                }
                break;
            // Raised by a member row with the member's id, which must be a boxed int for the cast;
            // the allocatable list is built from the warehouse's itemListVO.
            case "Open_warehouse_allocation":
                FamilyWarehouseValue wareHouseValue = mData as FamilyWarehouseValue;

                mSelAlloID = (int)data;
                mWarehouseCanvas.gameObject.SetActive(false);
                mAllocationCanvas.gameObject.SetActive(true);

                mAllRewardList.DataProvider = new ListCollection(wareHouseValue.itemListVO);

                break;
            // Remembers the chosen source item and opens the amount window with that item's
            // current count as the upper limit.
            case "Join_allocation":
                mAssignedAmountWin.gameObject.SetActive(true);
                mAddData = data as ResourceValue;
                mAssignedAmountWin.Data = mAddData.num;
                break;
            // Example: source num 10 and the window returns 3, so the source drops to 7; a pending
            // entry with the same id grows by 3, otherwise a new pending copy with num 3 is added.
            case "Join_allocation_num":
                mAddData.num -= (int)data;
                mAllRewardList.DataProvider.UpdateItem(mAddData);
                

                // Matching is by id, so repeated adds of one item merge into a single pending
                // entry; the early return skips the new-entry code and relies on UpdateItem for
                // that row.
                for (int i = 0; i < mAdds.Count; ++i)
                {
                    if (mAddData.id ==(mAdds[i] as ResourceValue).id)
                    {
                        (mAdds[i] as ResourceValue).num += (int)data;
                        mAdds.UpdateItem(mAdds[i]);
                        return;
                    }
                }
                // The new entry copies id, tid, bid and ctype but holds its own num, so later
                // changes to the source count don't alter the pending amount.
                ResourceValue pending = new ResourceValue();
                pending.id = mAddData.id;
                pending.num = (int)data;
                pending.tid = mAddData.tid;
                pending.bid = mAddData.bid;
                pending.ctype = mAddData.ctype;
                mAdds.Add(pending);
                mAddList.DataProvider = mAdds;
                break;
            // Raised by clicking a pending row. Its whole amount goes back to the first source
            // item with the same id, e.g. pending 3 on a source at 7 restores 10, and then the
            // pending entry is removed.
            case "Cancel_allocation":
                ResourceValue cancelData = data as ResourceValue;
                
                for (int i = 0; i < mAllRewardList.DataProvider.Count;++i)
                {
                    ResourceValue source = mAllRewardList.DataProvider[i] as ResourceValue;
                    if (cancelData.id == source.id)
                    {
                        source.num += cancelData.num;
                        mAllRewardList.DataProvider.UpdateItem(source);
                        break;
                    }
                }
                mAdds.Remove(cancelData);
                mAddList.DataProvider = mAdds; 
                break;
        }
    }
    
    private void OnShowMember(object data)
    {
        mAllocationList.DataProvider = data as ListCollection;
    }

    private void OnShowLog(object data)
    {
        mLogWin.gameObject.SetActive(true);
        mLogWin.Data = data;
    }
    
    /// <summary>
    /// Returns to the warehouse view without clearing mAdds, so pending amounts stay subtracted
    /// from the source items.
    /// </summary>
    private void OnReturn()
    {
        mWarehouseCanvas.gameObject.SetActive(true);
        mAllocationCanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sends the pending list as comma-separated id:num pairs, e.g. ids 5 and 9 with amounts 2 and
    /// 1 give "5:2,9:1"; an empty list sends an empty string, and mAdds is left unchanged after
    /// sending.
    /// </summary>
    private void OnSure()
    {
        ASObject send = new ASObject();
        send["to_userid"] = mSelAlloID;
        string reward_str=string.Empty;
        for (int i = 0; i < mAdds.Count; ++i)
        {
            ResourceValue resource=mAdds[i] as ResourceValue;
            // The comma is added before every pair except the first, so the string has no trailing
            // separator.
            if (reward_str!=string.Empty)
            {
                reward_str+=",";
            }
           reward_str+= resource.id+ ":"+ resource.num;
        }
        send["reward_str"] = reward_str;

        mModel.OnGiveItemPlayer(send);
        
    }

    private void OnLog()
    {
        mModel.OnGetGiveData();
    }
}
