/*
 * Row in the allocatable list: shows a warehouse item through a goods renderer and, on its add
 * button, raises "Join_allocation" with its own ResourceValue object, which the warehouse then
 * reduces by the chosen amount.
 */
using UnityEngine;

public class UIAllRewardItemRenderer : UIItemRenderer
{
    private UIGoodsItemRenderer mGoods;
    private UIButton mAddBtn;

    protected override void Start()
    { 
        mGoods = UnityHelper.Get<UIGoodsItemRenderer>(transform, "GoodsItemRenderer");
        mAddBtn = UnityHelper.GetButton(transform, "AddBtn");
        base.Start();
        EventDelegate.Add(mAddBtn.onClick, OnAdd);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            ResourceValue data = mData as ResourceValue;
            mGoods.Data = data.ToValue();
        }
    }

    private void OnAdd()
    {
        eventHandler("Join_allocation", mData);
    }
}
