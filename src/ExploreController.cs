/*
 * Drives the Explore screens. Start subscribes to ExploreModel's notifications, builds the node
 * list and asks for the info. Every panel's onTrigger feeds back into OnTrigger, which either
 * opens a panel or forwards a request to the model. The server's replies return as model
 * notifications, and each one fills or opens the matching panel. mSelectNode and mSelectAdv carry
 * a choice from the click that opens a selector to the later DoExplore or DoMeeting trigger.
 * OnDestroy removes each of the nine observers that Start adds, then clears the model so its
 * countdown stops.
 */
using UnityEngine;
using ExploreModel = ModelManager.Explore.ExploreModel;

/// <summary>
/// Root of the Explore module: lists the area nodes, opens each explore panel on its trigger with
/// the model's data, and passes the panels' requests to the model.
/// </summary>
public class ExploreController : Controller
{
    private ExploreModel mModel;
    private UIListContent mNodes;
    /// <summary>
    /// Each panel is passed back to Open on later openings. It stays null until first opened, which
    /// OnUpdateArea, OnMeetingSucceed and OnExchangeSucceed check.
    /// </summary>
    private UIExploreNode mNode;
    private UIExploreTimeSelector mTimeSelector;
    private UIExploreArea mArea;
    private UIExploreMeeting mMeeting;
    private UIExploreTotal mTotal;
    private UIExploreReport mReport;
    private UIExploreShop mShop;
    private UIExploreExchange mExchange;

    /// <summary>
    /// The node whose exploration is being chosen, and the encounter being answered.
    /// </summary>
    private ExploreNodeValue mSelectNode;
    private ExploreAdvValue mSelectAdv;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<ExploreModel>();
        mModel.AddObserver(ExploreModel.GET_INFO, OnGetInfo);
        mModel.AddObserver(ExploreModel.UPDATE_AREA, OnUpdateArea);
        mModel.AddObserver(ExploreModel.UPDATE_TIME, OnUpdateTime);
        mModel.AddObserver(ExploreModel.GET_TOTAL, OnGetTotal);
        mModel.AddObserver(ExploreModel.GET_MEETING, OnGetMeeting);
        mModel.AddObserver(ExploreModel.MEETING_SUCCEED, OnMeetingSucceed);
        mModel.AddObserver(ExploreModel.GET_REPORT, OnGetReport);
        mModel.AddObserver(ExploreModel.CLOSE_AREA, OnCloseArea);
        mModel.AddObserver(ExploreModel.EXCHANGE_SUCCEED, OnExchangeSucceed);

        // List rows report through OnTrigger, the same handler the panels use.
        mNodes = GetList("Nodes", "ExploreNodeRender", OnTrigger);
        UIButton shop = UnityHelper.GetButton(transform, "Shop");
        EventDelegate.Add(shop.onClick, OnClickShop);

        // What the module's prefabs set in the inspector: the part of the totals each summary panel
        // shows, and the report rows' defender head (their default is Common and Attacker).
        GameObject total = Load("ExploreTotal");
        UnityHelper.Get<UIExploreRewardRender>(total, "ScrollView/Boss").type = UIExploreRewardRender.Type.Boss;
        UnityHelper.Get<UIExploreRewardRender>(total, "ScrollView/PvPWin").type = UIExploreRewardRender.Type.PvPWin;
        UnityHelper.Get<UIExploreRewardRender>(total, "ScrollView/PvPLost").type = UIExploreRewardRender.Type.PvpLost;
        UnityHelper.Get<UIExploreHeadRender>(Load("ExploreReportRender"), "Defender").type = UIExploreHeadRender.Type.Defender;

        // Sent after the observers are added, so OnGetInfo is already listening when the reply
        // arrives.
        mModel.DoGetInfo();
        base.Start();
    }

    protected override void OnDestroy()
    {
        mModel.RemoveObserver(ExploreModel.GET_INFO, OnGetInfo);
        mModel.RemoveObserver(ExploreModel.UPDATE_AREA, OnUpdateArea);
        mModel.RemoveObserver(ExploreModel.UPDATE_TIME, OnUpdateTime);
        mModel.RemoveObserver(ExploreModel.GET_TOTAL, OnGetTotal);
        mModel.RemoveObserver(ExploreModel.GET_MEETING, OnGetMeeting);
        mModel.RemoveObserver(ExploreModel.MEETING_SUCCEED, OnMeetingSucceed);
        mModel.RemoveObserver(ExploreModel.GET_REPORT, OnGetReport);
        mModel.RemoveObserver(ExploreModel.CLOSE_AREA, OnCloseArea);
        mModel.RemoveObserver(ExploreModel.EXCHANGE_SUCCEED, OnExchangeSucceed);
        // Clear stops the model's per-second timer and drops Area, so a reopened module gets the
        // running exploration again from GetInfo.
        mModel.Clear();
        base.OnDestroy();
    }

    private void OnTrigger(string type, object data)
    {
        switch (type)
        {
        case "ClickNode":
            // The node panel shows the clicked row's data and reports back through OnTrigger.
            mNode = Open(mNode, "ExploreNode");
            mNode.onTrigger = OnTrigger;
            mNode.Data = data;
            break;
        case "ClickStart":
            // Kept for DoExplore, because the time selector's trigger carries only the chosen
            // seconds and the area id comes from this node.
            mSelectNode = data as ExploreNodeValue;
            mTimeSelector = Open(mTimeSelector, "ExploreTimeSelector");
            mTimeSelector.onTrigger = OnTrigger;
            break;
        case "DoExplore":
            // Needs a ClickStart first. data is the chosen seconds as a boxed int, which becomes
            // DoExplore's time.
            mModel.DoExplore(mSelectNode.area_id, (int)data);
            break;
        case "ClickRefresh":
            mModel.DoRefresh();
            break;
        case "ClickTotal":
            mModel.DoGetTotal();
            break;
        case "ClickMeeting":
            mModel.DoGetMeeting();
            break;
        case "OpenMeeting":
            // The choice dialog destroys itself on closing, so each encounter gets a new one.
            mSelectAdv = data as ExploreAdvValue;
            UIExploreMeetSelector selector = Open<UIExploreMeetSelector>(null, "ExploreMeetSelector");
            selector.onTrigger = OnTrigger;
            selector.Data = mSelectAdv;
            break;
        case "DoMeeting":
            // Uses the encounter stored by OpenMeeting. data is the chosen option as an int, 1 or
            // 2.
            mModel.DoMeeting(mSelectAdv, (int)data);
            break;
        case "ClickReport":
            mModel.DoGetReport();
            break;
        case "DoCheckReport":
            // The reply opens the Battle module from within the model, not a panel here.
            mModel.DoCheckReport(data as ExploreReportValue);
            break;
        case "CloseArea":
            // Only a successful reply comes back as CLOSE_AREA, which destroys the area screen.
            mModel.DoCloseArea();
            break;
        case "BackMain":
            ModuleManager.Show("Main");
            break;
        case "ClickExchange":
            mExchange = Open(mExchange, "ExploreExchange");
            mExchange.Data = data;
            break;
        case "CloseShop":
            // The shop is hidden rather than destroyed, so OnExchangeSucceed can still update it.
            mShop.gameObject.SetActive(false);
            break;
        }
    }

    private void OnClickShop()
    {
        mShop = Open(mShop, "ExploreShop");
        mShop.onTrigger = OnTrigger;
        mShop.Data = mModel.Paper;
    }

    private void OnGetInfo(object data)
    {
        // Each reply builds a new ListCollection, so the list is handed the fresh one.
        mNodes.DataProvider = mModel.Nodes;
        // An exploration already running when the module opens goes straight to the area screen.
        if (mModel.Area != null)
        {
            OnUpdateArea(mModel.Area);
        }
    }

    /// <summary>
    /// A started or refreshed exploration: the choosing panels close and the area shows it.
    /// </summary>
    private void OnUpdateArea(object data)
    {
        // This handler is also reached when the model's tick brings ctime to 0, so the choosing
        // panels close then too.
        if (mNode != null)
        {
            mNode.gameObject.SetActive(false);
        }
        if (mTimeSelector != null)
        {
            mTimeSelector.gameObject.SetActive(false);
        }
        mArea = Open(mArea, "ExploreArea");
        mArea.onTrigger = OnTrigger;
        mArea.Data = mModel.Area;
    }

    private void OnUpdateTime(object data)
    {
        // Ticks arrive each second while the model's timer runs, even with the area hidden, so
        // only an active area updates its clock.
        if (mArea != null && mArea.gameObject.activeSelf)
        {
            mArea.UpdateTime();
        }
    }

    private void OnGetTotal(object data)
    {
        mTotal = Open(mTotal, "ExploreTotal");
        mTotal.onTrigger = OnTrigger;
        mTotal.Data = data;
    }

    private void OnGetMeeting(object data)
    {
        mMeeting = Open(mMeeting, "ExploreMeeting");
        mMeeting.onTrigger = OnTrigger;
        mMeeting.Data = data;
    }

    private void OnMeetingSucceed(object data)
    {
        // Null before any area screen has opened, and again after CloseArea.
        if (mArea != null)
        {
            mArea.UpdateMeetCount();
        }
    }

    private void OnGetReport(object data)
    {
        mReport = Open(mReport, "ExploreReport");
        mReport.onTrigger = OnTrigger;
        mReport.Data = data;
    }

    /// <summary>
    /// The closed exploration's screen goes; the next one starts a new screen.
    /// </summary>
    private void OnCloseArea(object data)
    {
        Destroy(mArea.gameObject);
        // Nulled so that OnUpdateTime and OnMeetingSucceed skip the destroyed panel instead of
        // touching it.
        mArea = null;
    }

    private void OnExchangeSucceed(object data)
    {
        // Null until the shop is first opened. A closed shop is only hidden, so it still takes the
        // new paper count.
        if (mShop != null)
        {
            mShop.Data = mModel.Paper;
        }
    }
}
