/*
 * Shows an army-group activity panel: a top list of activity buttons built in code, a bottom list
 * of dragon entries from the static ArmyGroupModel.dragonList, and level and build-score labels
 * from a FamilyTeachInfoValue in mData. Start subscribes to the model's "Get_dragon_list" notice
 * and OnDestroy unsubscribes, so refresh results rebind the bottom list while the window exists. A
 * click on the GrabPearl button first asks GrabPearlModel for a reply and forwards the click only
 * when its result is 1; other buttons are forwarded at once through eventHandler and the window
 * hides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Snake.Unity3D;

public class ArmyActivityWin : UIItemRenderer
{
    private UIListLayoutTiled mTopList;
    private UIListLayoutTiled mBomList;

    private UILabel mLvLabel;
    private UILabel mInfoLabel;
    private UIButton mRefreshBtn;

    private ArmyGroupModel mModel;

    private EventHandler mCloseHandler;


    /// <summary>
    /// Rebuilt by InitActivity on each CommitData; index 0 is always the GrabPearl entry, which
    /// OnShowGrab forwards.
    /// </summary>
    private List<MoreActivityBtnValue> mActivitylist;
    private GrabPearlModel mGrabModel;
    
    protected override void Start()
    {
        mModel = ModelManager.GetModel<ArmyGroupModel>();
        mModel.AddObserver("Get_dragon_list", OnGetDragonList);

        mTopList = UnityHelper.Get<UIListLayoutTiled>(transform, "Form/TopCanvas/ScrollView/ListContent");
        mTopList.ItemRenderer = AssetManager.LoadAtModule("ArmyActivityBtnItemRenderer", "ArmyGroup");
        mTopList.EventHandler = new TypeEventHandler(OnEventHandler);

        mBomList = UnityHelper.Get<UIListLayoutTiled>(transform, "Form/BomCanvas/ScrollView/ListContent");
        mBomList.ItemRenderer = AssetManager.LoadAtModule("PearlNumItemRenderer", "ArmyGroup");

        mLvLabel = UnityHelper.GetLabel(transform, "Form/LvLabel");
        mInfoLabel = UnityHelper.GetLabel(transform, "Form/InfoLabel");

        mRefreshBtn = UnityHelper.GetButton(transform, "Form/BomCanvas/Refresh/RefreshBtn");

        base.Start();
        EventDelegate.Add(mRefreshBtn.onClick, OnRefresh);
    }



    private void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Get_dragon_list", OnGetDragonList);
            mModel = null;
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            InitActivity();
            mTopList.DataProvider = new ListCollection(mActivitylist);

            FamilyTeachInfoValue data = mData as FamilyTeachInfoValue;

            ArmyGroupModel model = ModelManager.GetModel<ArmyGroupModel>();
            mLvLabel.text = "LV." + data.lv;

            // Points still needed to level up: max 500 and cur 320 give "180"; equal values show
            // "MAX".
            string upgrade = (data.max - data.cur) != 0 ? (data.max - data.cur).ToString() : "MAX";
            mInfoLabel.text = string.Format("[{0}]总建设度:[-]{1}\n[{0}]升级所需:[-]{2}"
                , "ffff00", model.MyFamilyData.familyInfo.allscore, upgrade);

            mBomList.DataProvider = new ListCollection(ArmyGroupModel.dragonList);
        }
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        if (mCloseHandler != null)
        {
            mCloseHandler(mData);
        }
        gameObject.SetActive(false);
    }

    public EventHandler CloseHandler
    {
        set { mCloseHandler = value; }
    }

   

    /// <summary>
    /// 活动列表
    /// </summary>
    private void InitActivity()
    {
        mActivitylist = new List<MoreActivityBtnValue>();
        MoreActivityBtnValue data = new MoreActivityBtnValue();
        data.activityName = "龙珠抢夺";
        data.moduleName = "GrabPearl";
        data.activityIcon = "GrabPearl";
        data.id = 1;
        // status is set only here, from the user's ext_icon slot; the second entry never sets it.
        if (GlobalModel.GetUser().ext_icon[17] > 0)
        {
            data.status = 1;
        }
        mActivitylist.Add(data);

        data = new MoreActivityBtnValue();
        data.activityName = "召唤龙神";
        data.moduleName = "DragonBossBattle";
        data.activityIcon = "DragonBossBattle_Icon";
        data.id = 2;
        mActivitylist.Add(data);
    }

    /// <summary>
    /// 点击事件处理器
    /// </summary>
    private void OnEventHandler(string type, object data)
    {
        switch (type)
        {
            case "Click_activity_button":
                MoreActivityBtnValue value = data as MoreActivityBtnValue;
                if (value.moduleName == "GrabPearl")
                {
                    mGrabModel = ModelManager.GetModel<GrabPearlModel>();
                    // The observer is added on each click and removed in OnShowGrab after the
                    // first reply.
                    mGrabModel.AddObserver("Get_activity_type", OnShowGrab);
                    mGrabModel.DoGetGrabDragonInfo(99913);
                }
                else
                {
                    // Non-grab buttons skip the check and pass the clicked value upward directly.
                    eventHandler.Invoke("Click_activity_button", data);
                    gameObject.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// 判断能否进入龙珠抢夺
    /// </summary>
    private void OnShowGrab(object data)
    {
        ActionResult result = data as ActionResult;
        if (result.result == 1)
        {
            // Forwards the stored GrabPearl entry, not the reply object.
            eventHandler.Invoke("Click_activity_button", mActivitylist[0]);
            gameObject.SetActive(false);
        }
        // Removed whatever the result, so a refused entry still unsubscribes and the next click
        // subscribes afresh.
        mGrabModel.RemoveObserver("Get_activity_type", OnShowGrab);
    }


    private void OnRefresh()
    {
        // The new list arrives through the "Get_dragon_list" observer added in Start, which
        // rebinds the bottom list in OnGetDragonList.
        mModel.OnGetDragonList();
    }

    private void OnGetDragonList(object data)
    {
        // Ignores the payload and rereads the static list.
        mBomList.DataProvider = new ListCollection(ArmyGroupModel.dragonList);
    }

}
