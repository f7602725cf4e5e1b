/*
 * Displays the daily recharge-reward event: a scrolling list of per-day gift packs, the selected
 * day's progress and claim button, a countdown, and an optional luxury box. Start builds the view,
 * subscribes to the model's open and receive notifications, and requests the event data. OnOpen
 * takes the day-999 entry out as the luxury box, binds the rest to both lists, selects the current
 * day and scrolls to it. Centring another day updates the labels and claim state. A claim sends
 * the selected day to the model, and success marks it claimed. A one-second timer counts down the
 * remaining time.
 */
using UnityEngine;

public class RechargeRelaxController : Controller
{

    private UILabel mTitle;
    private UILabel mInfoLabel;

    private UILabel mDayRwardLabel;
    private UIPanel mDayListPanel;
    private UIListContent mDayListContent;
    private UIButton mReceiveBtn;
    private UILabel mReceiveLabel;

    private UILabel mDayRechargeLabel;
    private UILabel mActTimeLabel;
    private UILabel mSurTimeLabel;
    private UIListContent mPreviewListContent;
    private UICenterOnChild mCenter;
    private UIButton mLuxuryBox;
    /// <summary>
    /// Entry with day 999, kept out of the day list; the box button is shown only when one was
    /// found.
    /// </summary>
    private RechargeRelaxAccListValue mLuxData = null;
    private RechargeRelaxModel mModel = null;

    private RechargeRelaxValue mData;
    /// <summary>
    /// The entry whose labels are on screen; set by OnOpen and OnMoveDayList and used by OnReceive
    /// and OnShowReceive.
    /// </summary>
    private RechargeRelaxAccListValue mCurReceive;

    protected override void Start()
    {
        InitializeView();
        mModel = ModelManager.GetModel<RechargeRelaxModel>();

        mModel.AddObserver("Open_recharge_relax_succ", new NotificationObserver(OnOpen));
        mModel.AddObserver("Receive_success", new NotificationObserver(OnShowReceive));
        
        // Observers are added before the request, so the reply's notification has a listener.
        mModel.DoOpenRechargeRelax();

        EventDelegate.Add(mReceiveBtn.onClick, OnReceive);
        EventDelegate.Add(mLuxuryBox.onClick, OnLuxuryBox);
    }

    //销毁
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Open_recharge_relax_succ", new NotificationObserver(OnOpen));
            mModel.RemoveObserver("Receive_success", new NotificationObserver(OnShowReceive));
        }
        // Stops the countdown so it does not touch this view after it is destroyed.
        UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
        base.OnDestroy();
    }

    private void InitializeView()
    {

        mTitle = UnityHelper.GetLabel(transform, "Top/Title/Label");
        mTitle.text = "充值放送";

        mInfoLabel = UnityHelper.GetLabel(transform, "Top/Title/InfoLabel");
        mInfoLabel.text = "每日送出好礼，满足当日充值金额,\n即可领取[ffff00]超值礼包[-]";

        mDayRwardLabel = UnityHelper.GetLabel(transform, "Center/DayRwardCanvas/Label");
        mReceiveBtn = UnityHelper.GetButton(transform, "Center/ReceiveBtn");
        mReceiveLabel = UnityHelper.GetLabel(mReceiveBtn, "Label");

        mDayRechargeLabel = UnityHelper.GetLabel(transform, "PreviewCanvas/DayRechargeLabel");
        mActTimeLabel = UnityHelper.GetLabel(transform, "PreviewCanvas/ActTimeLabel");
        mSurTimeLabel = UnityHelper.GetLabel(transform, "PreviewCanvas/SurTimeLabel");

        mLuxuryBox = UnityHelper.GetButton(transform, "Top/LuxuryBox");

        mDayListPanel = UnityHelper.Get<UIPanel>(transform, "Center/DayRwardCanvas/ScrollView");
        mDayListContent = UnityHelper.Get<UIListContent>(mDayListPanel, "ListContent");
        mDayListContent.ItemRenderer = Load("RechargeRelaxRewardItemRenderer");
		mCenter = mDayListContent.transform.GetComponent<UICenterOnChild>();
        // Selecting a day by centring it in the list goes through OnMoveDayList.
        mCenter.onCenter = OnMoveDayList;

        mPreviewListContent = UnityHelper.Get<UIListContent>(transform, "PreviewCanvas/ScrollView/ListContent");
        mPreviewListContent.ItemRenderer = Load("RewardPreviewItemRenderer");
        mPreviewListContent.eventHandler = OnPreviewEvent;
    }

    private void OnOpen(object data)
    {
        RechargeRelaxValue _data = data as RechargeRelaxValue;
        mLuxuryBox.gameObject.SetActive(false);
        for (int i = 0; i < _data.listvo.Count; i++)
        {
            RechargeRelaxAccListValue value = _data.listvo[i] as RechargeRelaxAccListValue;
            // Day 999 marks the luxury box: it is removed from the day list and shown as its own
            // button instead.
            if (value.day == 999)
            {
                mLuxData = value;
                _data.listvo.RemoveAt(i);
                mLuxuryBox.gameObject.SetActive(true);
            }

        }

        
        mData = _data;
        mActTimeLabel.text = "活动时间:" + _data.time_str;
        mSurTimeLabel.text = "剩余时间:" + GetTimeString(_data.remainingTime);
        // Removing before adding keeps a repeated open from running two countdowns at once.
        UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
        if (_data.remainingTime > 0)
        {
            UpdateManager.GetInstance().AddTimerHandler(TimerHandler, 1f, -1); //加入计时器
        }
        // curDay is 1-based: curDay 3 selects index 2. If the list is shorter than that, the
        // labels and lists are left unbound.
        if (_data.listvo.Count > _data.curDay-1)
        {
            mCurReceive = _data.listvo[_data.curDay-1] as RechargeRelaxAccListValue;
        }
        else
        {
            return;
        }

        mDayRwardLabel.text = "每日充值[ffff00]" + mCurReceive.ngold + "[-]元宝可领取：[00FFFF]第" + mCurReceive.day + "天礼包[-]";

        mDayRechargeLabel.text = "当日充值:[00ff00]" + mCurReceive.cgold + "/" + mCurReceive.ngold + "[-]";
        // has: 0 means the target is not met, 1 means it can be claimed, 2 means it was claimed.
        // Any other value leaves the label and button as they were.
        switch (mCurReceive.has)
        {
            case 0://不满足
                mReceiveLabel.text = "领取";
                mReceiveBtn.isEnabled = false;
                break;
            case 1://满足
                mReceiveLabel.text = "领取";
                mReceiveBtn.isEnabled = true;
                break;
            case 2://已领取
                mReceiveLabel.text = "已领取";
                mReceiveBtn.isEnabled = false;
                break;
        }
        mDayListContent.DataProvider = _data.listvo;
        mPreviewListContent.DataProvider = _data.listvo;

        // Scroll offset example: itemSize 100, 7 items gives 700. With curDay 3, 200 lies above it
        // and 500 remains; if that exceeds a 300-high panel, the list scrolls by 200. With curDay
        // 6 only 200 remains, so it scrolls by 700-300=400 to keep the last item at the bottom.
        int targetPosY = mDayListContent.itemSize * mDayListContent.DataProvider.Count;

        int newPosY = (targetPosY - (mDayListContent.itemSize * (_data.curDay - 1))) > mDayListPanel.height ? mDayListContent.itemSize * (_data.curDay - 1) : (targetPosY - (int)mDayListPanel.height);
        
        SpringPanel.Begin(mDayListPanel.gameObject, new Vector3(72, mDayListPanel.transform.localPosition.y + newPosY - 58, 0), 20);
    }

    private void OnShowReceive(object data)
    {
        // The local entry is updated too, so centring away and back still shows it as claimed.
        mCurReceive.has = 2;
        mReceiveLabel.text = "已领取";
        mReceiveBtn.isEnabled = false;
        RewardPopup.Show(mCurReceive.reward, null, string.Empty);
    }

    private void OnMoveDayList(GameObject go)
    {
        // Reads the centred item from the centring component rather than the callback argument,
        // and does nothing when no item is centred.
        GameObject obj = mCenter.centeredObject;
        if (obj == null)
        {
            return;
        }

        UIRechargeRelaxRewardItemRenderer comp = obj.GetComponent<UIRechargeRelaxRewardItemRenderer>();
        RechargeRelaxAccListValue data = comp.Data as RechargeRelaxAccListValue;

        mDayRwardLabel.text = "每日充值[ffff00]" + data.ngold + "[-]元宝可领取：[00FFFF]第" + data.day + "日礼包[-]";
        mDayRechargeLabel.text = "当日充值:[00ff00]" + data.cgold + "/" + data.ngold + "[-]";
        // Only the current day with has 1 can be claimed; past or future days stay disabled even
        // when their target is met.
        if (data.day == mData.curDay && data.has == 1)
        {
            mReceiveBtn.isEnabled = true;
        }
        else
        {
            mReceiveBtn.isEnabled = false;
        }
        mCurReceive = data;
        switch (mCurReceive.has)
        {
            case 0://不满足
                mReceiveLabel.text = "领取";
                mReceiveBtn.isEnabled = false;
                break;
            case 1://满足
                mReceiveLabel.text = "领取";
                mReceiveBtn.isEnabled = data.day == mData.curDay;
                break;
            case 2://已领取
                mReceiveLabel.text = "已领取";
                mReceiveBtn.isEnabled = false;
                break;
        }
    }

    private string GetTimeString(int second)
    {
        // Example: 90061 seconds gives 1 day, 1 hour, 01 minutes, 01 seconds.
        return string.Format("{0:0}天{1:0}小时{2:00}分{3:00}秒", second / (24 * 3600), (second % (24 * 3600)) / 3600, (second % 3600) / 60, (second % 3600) % 60);
    }
    

    private void TimerHandler()
    {
        // The timer removes itself once the data is missing or the time has run out.
        if (mData == null || mData.remainingTime <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
            return;
        }

        // Counts down locally; the server value is only refreshed when the event is opened again.
        mData.remainingTime--;
        mSurTimeLabel.text = "剩余时间:" + GetTimeString(mData.remainingTime);
    }

    private void OnReceive()
    {
        // The request goes out only for an entry in state 1; the server's reply decides success.
        if(mCurReceive.has == 1)
        {
            mModel.DoGetPayGoldGiveReward(mCurReceive.day);
        }
    }

    private void OnLuxuryBox()
    {
        string _desc;
        // Progress text is green once the target is reached and red before that.
        if (mLuxData.cgold >= mLuxData.ngold)
        {
            _desc = "[f9fc06]当前充值:[-][00da00]" + mLuxData.cgold + "/" + mLuxData.ngold + "[-]";
        }
        else
        {
            _desc = "[f9fc06]当前充值:[-][ff0600]" + mLuxData.cgold + "/" + mLuxData.ngold + "[-]";
        }
        RewardPreviewPopup.Show(mLuxData.reward, "豪华宝箱预览", "[fd330b]充值放送活动期间，充值达到[00ffff]" + mLuxData.ngold + "[-]元宝\n活动结束后，即可获得[ab10a9]豪华礼包[-][-]", _desc, null, 2, true, string.Empty);
    }

    private void OnLuxReceive(object data)
    {
        mModel.DoGetPayGoldGiveReward(mLuxData.day);
    }

    /// <summary>
    /// Only "Preview_box" events from preview items are handled; each one shows that day's rewards.
    /// </summary>
    private void OnPreviewEvent(string type, object data)
    {
        switch (type)
        {
            case "Preview_box":
                RechargeRelaxAccListValue op = data as RechargeRelaxAccListValue;
                RewardPreviewPopup.Show(op.reward, "第" + op.day + "天宝箱", string.Empty, string.Empty, null, 0, true, string.Empty);
                break;
        }
    }
}
