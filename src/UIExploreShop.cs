/*
 * Shows the explore shop. Start sizes the scroll clip and outline to the screen height, then fills
 * the list once from the explore model's shop entries. CommitData only updates the currency label
 * from whatever data is set, and Back sends "CloseShop" to onTrigger.
 */
using UnityEngine;
using ExploreModel = ModelManager.Explore.ExploreModel;

public class UIExploreShop : UIScriptBehaviour
{
    // 事件句柄
    public TypeEventHandler onTrigger = null;
    // 福纸消耗显示
    private UILabel mFuzhi = null;
    // 滚动视野
    private UIScrollView mScrollView = null;
    // 布局器
    private UIListLayout mLayout = null;
    // 模块
    private ExploreModel mModel = null;

    protected override void Start()
    {
        mFuzhi = UnityHelper.GetLabel(transform, "Fuzhi/Value");
        mScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
        mLayout = UnityHelper.Get<UIListLayout>(mScrollView, "Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("ExploreShopRender", "Explore");
        mLayout.EventHandler = onTrigger;
        UIPanel panel = mScrollView.GetComponent<UIPanel>();
        Vector4 clip = panel.baseClipRegion;
        // The clip leaves 316 units for the rest of the window, and y is minus half the height so
        // its top edge sits at the panel origin. With RealHeight 1136, the clip is 820 tall at y
        // -410.
        clip.w = Config.RealHeight - 316;
        clip.y = -clip.w / 2;
        panel.baseClipRegion = clip;
        UIWidget widget = UnityHelper.Get<UIWidget>(transform, "Outline");
        widget.height = (int)clip.w;

        // The shop rows are set only here, so later changes to the model's shops are not shown
        // until the window is recreated.
        mModel = ModelManager.GetModel<ExploreModel>();
        mLayout.DataProvider = new ListCollection(mModel.Shops);
        UIButton back = UnityHelper.GetButton(transform, "Back");
        EventDelegate.Add(back.onClick, OnClickBack);
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mFuzhi.text = mData.ToString();
        }
    }
    // 点击返回
    void OnClickBack()
    {
        if (onTrigger != null)
        {
            onTrigger("CloseShop", null);
        }
    }
}
