/*
 * Row in the pending allocation list: shows one pending item, and a click anywhere on the row
 * raises "Cancel_allocation" with that item so the warehouse returns its amount and removes it. No
 * event is raised when no handler is set.
 */
using UnityEngine;

public class UIAllocationAddItemRenderer : UIItemRenderer 
{
    private UIGoodsItemRenderer mGoods;

    protected override void Start()
    {
        mGoods = UnityHelper.Get<UIGoodsItemRenderer>(transform, "GoodsItemRenderer");
        base.Start();

        UIEventListener.Get(gameObject).onClick = OnClickItem;
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            ResourceValue data = mData as ResourceValue;
            mGoods.Data = data.ToValue();
        }
    }

    private void OnClickItem(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler("Cancel_allocation", mData);
        }
    }
}
