/*
 * Shows the explore battle report list, using the ExploreReportRender prefab as the row template.
 * CommitData scrolls back to the top before swapping in new rows, and Back just hides the window.
 */
using UnityEngine;
using ExploreModel = ModelManager.Explore.ExploreModel;

public class UIExploreReport : UIScriptBehaviour
{
    // 事件句柄
    public TypeEventHandler onTrigger = null;
    // 滚动条
    private UIScrollView mScrollView = null;
    // 记录布局
    private UIListContent mLayout = null;

    protected override void Start()
    {
        mScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
        mLayout = UnityHelper.Get<UIListContent>(mScrollView, "Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("ExploreReportRender", "Explore");
        // onTrigger is copied to the layout only once, here, so it must be assigned before Start
        // runs for row events to reach the owner.
        mLayout.eventHandler = onTrigger;
        UIButton back = UnityHelper.GetButton(transform, "Back");
        EventDelegate.Add(back.onClick, OnClickBack);
        base.Start();
    }

    protected override void CommitData()
    {
        ListCollection datas = mData as ListCollection;
        if (datas != null)
        {
            mScrollView.ResetPosition();
            mLayout.DataProvider = datas;
        }
    }

    void OnClickBack()
    {
        gameObject.SetActive(false);
    }
}
