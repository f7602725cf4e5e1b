/*
 * Stone screen: toggles under Menu choose a minor type whose stones from TacticsModel fill the
 * list, and list events open an identify or smelt popup created on first use. Popup handlers send
 * the request through TacticsModel, and its IdentifySucceed and SmeltSucceed events refresh or
 * close the popup. GlobalModel's UpdateStone event is forwarded to TacticsModel.UpdateStone so the
 * cached per-type list shown here stays current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TacticsStoneController : UIScriptBehaviour {

    private UIListContent mLayout;

    private UITacticsStoneIdentify mIdentify;
    private UITacticsStoneSmelt mSmelt;

    private TacticsModel mModel;
    private GlobalModel mGlobalModel;

    protected override void Start() {
        InitView();
        InitEvent();
        mIsStart = true;
        Validate();
    }

    private void InitView() {
        UISprite background = UnityHelper.GetSprite(transform, "Background");
        background.height = Config.RealHeight - 224;
        UIPanel scrollView = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        Vector4 clipPanel = scrollView.baseClipRegion;
        // Same height rule as the sell screen with different offsets; e.g. RealHeight 960 gives a
        // clip height of 604 and centre y of -302.
        clipPanel.w = Config.RealHeight - 356;
        clipPanel.y = -clipPanel.w / 2;
        scrollView.baseClipRegion = clipPanel;

        mLayout = UnityHelper.Get<UIListContent>(scrollView, "Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("TacticsStoneRender", "Tactics");
        mLayout.eventHandler = OnListEvent;
        mModel = ModelManager.GetModel<TacticsModel>();
        mModel.AddObserver("IdentifySucceed", OnIdentifySucceed);
        mModel.AddObserver("SmeltSucceed", OnSmeltSucceed);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateStone", OnUpdateStone);
    }

    private void InitEvent() {
        GameObject menu = UnityHelper.GetObject(transform, "Menu");
        UIToggle[] toggles = menu.GetComponentsInChildren<UIToggle>();
        for(int i = 0; i < toggles.Length; i++) {
            EventDelegate.Add(toggles[i].onChange, OnChangeType);
        }
    }

    private void ShowIdentify(StoneValue value) {
        // Each popup prefab is instantiated once under this transform and reused; later calls only
        // show it and set its data.
        if(mIdentify == null) {
            GameObject origin = AssetManager.LoadAtModule("TacticsStoneIdentify", "Tactics");
            GameObject go = Instantiate(origin) as GameObject;
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            mIdentify = go.GetComponent<UITacticsStoneIdentify>();
            mIdentify.handler = OnIdentifyStone;
        }
        mIdentify.gameObject.SetActive(true);
        mIdentify.Data = value;
    }

    private void ShowSmelt(StoneValue value) {
        if(mSmelt == null) {
            GameObject origin = AssetManager.LoadAtModule("TacticsStoneSmelt", "Tactics");
            GameObject go = Instantiate(origin) as GameObject;
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            mSmelt = go.GetComponent<UITacticsStoneSmelt>();
            mSmelt.handler = OnSmeltStone;
        }
        mSmelt.gameObject.SetActive(true);
        mSmelt.Data = value;
    }

    private void OnDestroy() {
        if(mModel != null) {
            mModel.RemoveObserver("IdentifySucceed", OnIdentifySucceed);
            mModel.RemoveObserver("SmeltSucceed", OnSmeltSucceed);
            mModel = null;
        }

        if(mGlobalModel != null) {
            mGlobalModel.RemoveObserver("UpdateStone", OnUpdateStone);
            mGlobalModel = null;
        }
    }

    private void OnChangeType() {
        UIToggle toggle = UIToggle.current;
        // onChange also fires for the toggle turning off, so only the one turning on loads data;
        // its name after the first four characters must be the minor type number, e.g. "Tab_2"
        // gives 2.
        if(toggle.value) {
            int key = int.Parse(toggle.name.Remove(0, 4));
            mLayout.DataProvider = mModel.GetStoneByMinorType(key);
            mLayout.InvalidAnimateNow(1);
        }
    }

    private void OnListEvent(string type, object data) {
        if(type == "ShowIdentifyStone") {
            ShowIdentify(data as StoneValue);
        }
        else if(type == "ShowSmeltStone") {
            StoneValue stone = data as StoneValue;
            // A non-zero suit means the stone is inserted, and GetSmeltStones likewise leaves such
            // stones out.
            if(stone.suit != 0) {
                LabelAlert.Show("已镶嵌的符石不能熔炼！");
            }
            else {
                ShowSmelt(data as StoneValue);
            }
        }
    }

    private void OnIdentifyStone(object data) {
        StoneValue stone = data as StoneValue;
        mModel.DoIdentifyStone(stone.etid);
    }

    private void OnSmeltStone(object data) {
        ASObject hash = data as ASObject;
        // The smelt popup hands back an ASObject with item1 to item3.
        StoneValue stone1 = hash["item1"] as StoneValue;
        StoneValue stone2 = hash["item2"] as StoneValue;
        StoneValue stone3 = hash["item3"] as StoneValue;

        mModel.DoSmeltStone(stone1.etid, stone2.etid, stone3.etid);
    }

    private void OnUpdateStone(object data) {
        // Keeps the per-minor-type cache, which is also this list's data, in step with
        // GlobalModel.
        mModel.UpdateStone(data as StoneValue);
    }

    private void OnIdentifySucceed(object data) {
        if(mIdentify != null) {
            mIdentify.InvalidNow();
            mIdentify.ShowAnimation();
        }
    }

    private void OnSmeltSucceed(object data) {
        if(mSmelt != null) {
            mSmelt.gameObject.SetActive(false);
        }
        ArrayList items = data as ArrayList;
        // The popup closes first, and rewards are shown only when the reply carried stones.
        if(items.Count > 0) {
            RewardPopup.Show(items, null);
        }
    }

}
