/*
 * Shows the explore summary. CommitData gives each of the four reward sections its part of the
 * total, with both PvP sections receiving the same pvp list. It then stacks the sections
 * vertically by their heights. Report, Back and Close all hide the window, and Report also sends
 * "ClickReport" to onTrigger.
 */
using UnityEngine;

public class UIExploreTotal : UIScriptBehaviour
{
    // 事件句柄
    public TypeEventHandler onTrigger = null;
    // 统计结果
    private UIExploreRewardRender mCommon = null;
    // BOSS战结果
    private UIExploreRewardRender mBoss = null;
    // PVP胜利帮派财富
    private UIExploreRewardRender mPvPWin = null;
    // PVP输掉损失财富
    private UIExploreRewardRender mPvPLost = null;
    // 滚动窗口
    private UIScrollView mScrollView = null;

    protected override void Start()
    {
        mScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
        mCommon = UnityHelper.Get<UIExploreRewardRender>(mScrollView, "Common");
        mBoss = UnityHelper.Get<UIExploreRewardRender>(mScrollView, "Boss");
        mPvPWin = UnityHelper.Get<UIExploreRewardRender>(mScrollView, "PvPWin");
        mPvPLost = UnityHelper.Get<UIExploreRewardRender>(mScrollView, "PvPLost");

        UIButton report = UnityHelper.GetButton(transform, "Report");
        UIButton back = UnityHelper.GetButton(transform, "Back");
        UIButton close = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(report.onClick, OnClickReport);
        EventDelegate.Add(back.onClick, OnClickClose);
        EventDelegate.Add(close.onClick, OnClickClose);
        base.Start();
    }

    protected override void CommitData()
    {
        ExploreTotalValue value = mData as ExploreTotalValue;
        if (value != null)
        {
            mScrollView.ResetPosition();
            mCommon.Data = value.commonlist;
            mBoss.Data = value.bosslist;
            mPvPWin.Data = value.pvplist;
            // Both PvP sections get the same list; each section's type decides whether it reads
            // the win or the lost half.
            mPvPLost.Data = value.pvplist;

            // Each section starts 10 units below the previous section's bottom: Common at y 0 with
            // height 330 puts Boss at y -340. A section whose background is not yet found reports
            // height 0.
            Vector3 position = mBoss.transform.localPosition;
            position.y = mCommon.transform.localPosition.y - mCommon.height - 10;
            mBoss.transform.localPosition = position;
            position = mPvPWin.transform.localPosition;
            position.y = mBoss.transform.localPosition.y - mBoss.height - 10;
            mPvPWin.transform.localPosition = position;
            position = mPvPLost.transform.localPosition;
            position.y = mPvPWin.transform.localPosition.y - mPvPWin.height - 10;
            mPvPLost.transform.localPosition = position;
        }
    }

    // 点击战报
    void OnClickReport()
    {
        // The window is hidden before the event fires, so the handler sees it already closed.
        OnClickClose();
        if (onTrigger != null)
        {
            onTrigger.Invoke("ClickReport", null);
        }
    }

    // 点击关闭
    void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
