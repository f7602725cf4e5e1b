/*
 * Renders one explore battle report row. It formats the battle time, labels the fight as a boss
 * battle or a player raid, and picks the win or lose sprite. It gives the same report to both head
 * renderers, and the Check button raises "DoCheckReport" with the report.
 */
using System;
using UnityEngine;

// 探索战报渲染器
public class UIExploreReportRender : UIItemRenderer 
{
    private UILabel mTime = null;
    private UILabel mType = null;
    private UISprite mResult = null;
    private UIExploreHeadRender mAttacker = null;
    private UIExploreHeadRender mDefender = null;

    protected override void Start()
    {
        mTime = UnityHelper.GetLabel(transform, "Title/Time");
        mType = UnityHelper.GetLabel(transform, "Title/Type");
        mResult = UnityHelper.GetSprite(transform, "Result");
        mAttacker = UnityHelper.Get<UIExploreHeadRender>(transform, "Attacker");
        mDefender = UnityHelper.Get<UIExploreHeadRender>(transform, "Defender");
        UIButton check = UnityHelper.GetButton(transform, "Check");
        EventDelegate.Add(check.onClick, OnClickCheck);
        base.Start();
    }

    protected override void CommitData()
    {
        ExploreReportValue value = mData as ExploreReportValue;
        if (value != null)
        {
            DateTime time = TimeHelper.GetTime(value.btime);
            // Only the time of day is shown, each part padded to two digits: 9:05:03 becomes
            // "09:05:03".
            string date = string.Format("{0:00}:{1:00}:{2:00}", time.Hour, time.Minute, time.Second);
            mTime.text = "发生于" + date;
            // An etype of 3 is labelled as a boss fight, and every other value as player plunder.
            mType.text = value.etype == 3 ? "BOSS战斗" : "玩家抢夺";
            mResult.spriteName = value.win == 1 ? "win" : "lose";
            // Both heads receive the whole report, not separate attacker and defender data.
            mAttacker.Data = value;
            mDefender.Data = value;
        }
    }

    // 点击查看
    void OnClickCheck()
    {
        if (eventHandler != null)
        {
            eventHandler("DoCheckReport", mData);
        }
    }
}
