/*
 * Shows a log list inside a closable panel: Start finds the close button and the list under the
 * "From" child and sets the row prefab, and CommitData binds mData, cast to
 * List<AllocationLogValue>, as the list's data provider.
 */
using Snake.Unity3D;
using System.Collections.Generic;
using UnityEngine;

public class AllocationLogWin : UIItemRenderer
{
    private UIButton mCloseBtn;
    private UIListContent mList;

    protected override void Start()
    {
        Transform from = UnityHelper.Get<Transform>(transform, "From");
        mCloseBtn = UnityHelper.GetButton(from, "CloseBtn");
        mList = UnityHelper.Get<UIListContent>(from, "Canvas/ScrollView/ListContent");
        mList.ItemRenderer = AssetManager.LoadAtModule("AllocationLogItemRenderer", "ArmyGroup");

        base.Start();
        EventDelegate.Add(mCloseBtn.onClick, new EventDelegate.Callback(OnClose));
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mList.DataProvider = new ListCollection(mData as List<AllocationLogValue>);
        }
    }

    private void OnClose()
    {
        // Closing only deactivates the panel, so the list keeps its data for the next show.
        gameObject.SetActive(false); 
    }
}
