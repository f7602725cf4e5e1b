/*
 * Sell screen for stones: it lists the sellable stones from TacticsModel, mirrors the ticked items
 * into mSelectItems, shows their count and total price, and sends the chosen stacks through
 * DoSellStone. The list's data is the same collection TacticsModel trims after a sale, so a
 * successful sell only needs to clear the selection and totals here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TacticsSellController : UIScriptBehaviour {

    private UIListLayout mLayout;
    private UILabel mSelectNumber;
    private UILabel mSellPrice;

    private TacticsModel mModel;

    private List<StoneCheckValue> mSelectItems;

    protected override void Start() {
        UISprite background = UnityHelper.GetSprite(transform, "Background");
        // Heights follow Config.RealHeight, and the clip centre y is minus half the clip height,
        // so the region hangs down from the panel origin; e.g. RealHeight 960 gives a clip height
        // of 674 and y of -337.
        background.height = Config.RealHeight - 262;
        UIPanel scrollView = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        Vector4 clipPanel = scrollView.baseClipRegion;
        clipPanel.w = Config.RealHeight - 286;
        clipPanel.y = -clipPanel.w / 2;
        scrollView.baseClipRegion = clipPanel;

        mSelectNumber = UnityHelper.GetLabel(transform, "Bottom/Select/Label");
        mSellPrice = UnityHelper.GetLabel(transform, "Bottom/Price/Label");

        mSelectItems = new List<StoneCheckValue>();

        mModel = ModelManager.GetModel<TacticsModel>();
        mModel.AddObserver("SellSucceed", OnSellSucceed);

        mLayout = UnityHelper.Get<UIListLayout>(scrollView, "Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("TacticsStoneSellRender", "Tactics");
        mLayout.EventHandler = OnTrigger;

        // 事件
        UIButton back = UnityHelper.GetButton(transform, "Menu/Back");
        UIButton sell = UnityHelper.GetButton(transform, "Bottom/Sell");
        EventDelegate.Add(sell.onClick, OnClickSell);
        EventDelegate.Add(back.onClick, OnClickBack);

        base.Start();
        enabled = true;
    }

    protected override void CommitData() {
        int sum = 0;
        for(int index = 0; index < mSelectItems.Count; index++) {
            StoneCheckValue scv = mSelectItems[index];
            if(scv != null) {
                XmlFushi xf = XmlModel.Get<XmlFushi>(scv.stone.item_id);
                // The price is each stone's configured sell_num times its whole stack num,
                // matching the whole stacks OnClickSell sends.
                sum += xf.sell_num * scv.stone.num;
            }
        }
        mSelectNumber.text = mSelectItems.Count.ToString();
        mSellPrice.text = sum.ToString();
    }

    private void OnEnable() {
        // mLayout is null until Start has run, so an enable before Start sets no data here.
        if(mLayout != null) {
            mLayout.DataProvider = mModel.GetSellStones();
        }
    }

    private void OnDestroy() {
        if(mModel != null) {
            mModel.RemoveObserver("SellSucceed", OnSellSucceed);
            mModel = null;
        }
    }

    private void OnSellSucceed(object data) {
        LabelAlert.Show("出售成功");
        mSelectItems.Clear();
        CommitData();
    }

    /// <summary>
    /// The item's isSelected decides whether it is added or removed; the IndexOf checks keep each
    /// item in the list at most once and skip repaints when nothing changed.
    /// </summary>
    private void OnTrigger(string type, object data) {
        StoneCheckValue scv = data as StoneCheckValue;
        if(scv.isSelected) {
            if(mSelectItems.IndexOf(scv) == -1) {
                mSelectItems.Add(scv);
                CommitData();
            }
        }
        else {
            if(mSelectItems.IndexOf(scv) != -1) {
                mSelectItems.Remove(scv);
                CommitData();
            }
        }

    }

    private void OnClickBack() {
        GameObject menu = UnityHelper.GetObject(transform.parent, "Menu");
        GameObject stone = UnityHelper.GetObject(transform.parent, "Stone");
        gameObject.SetActive(false);
        menu.SetActive(true);
        stone.SetActive(true);
        // Ticks are reset on the shared items so they show unticked when the screen is opened
        // again.
        for(int index = 0; index < mSelectItems.Count; index++) {
            mSelectItems[index].isSelected = false;
        }
        mSelectItems = new List<StoneCheckValue>();
        mSelectNumber.text = "0";
        mSellPrice.text = "0";
    }

    private void OnClickSell() {
        AudioManager.PlayButtonSound();
        if(mSelectItems.Count == 0) {
            LabelAlert.Show("还没有选择需要出售的符石");
            return;
        }

        string orders = string.Empty;
        for(int index = 0; index < mSelectItems.Count; index++) {
            // Each entry is "etid:num|" for the whole stack; SellStoneCallback parses this same
            // string back out of the request.
            orders += mSelectItems[index].stone.etid + ":" + mSelectItems[index].stone.num + "|";
        }
        mModel.DoSellStone(orders);
    }
}
