/*
 * Offers up to three explore durations. Start wires the Time1 to Time3 buttons and reads every
 * explore cost config. CommitData labels each button with the hours and price of the config at the
 * same position, and a click sends "DoExplore" with that config's Length.
 */
using System.Collections.Generic;
using UnityEngine;

// 探索选时间窗口
public class UIExploreTimeSelector : UIScriptBehaviour 
{
    // 事件句柄
    public TypeEventHandler onTrigger = null;
    // 时间组
    private UILabel[] mTimes = null;
    // 数据集合
    private List<XmlExploreCost> mXmls = null;

	protected override void Start()
    {
        mTimes = new UILabel[3];
        for (int i = 1; i <= 3; i++)
        {
            UIButton button = UnityHelper.GetButton(transform, "Time" + i);
            mTimes[i - 1] = UnityHelper.GetLabel(button, "Label");
            EventDelegate.Add(button.onClick, OnClickTime);
        }
        UIButton close = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(close.onClick, OnClickClose);
        mXmls = XmlModel.GetAll<XmlExploreCost>();
        base.Start();
    }

    protected override void CommitData()
    {
        for (int i = 0; i < mXmls.Count; i++)
        {
            if (i < mTimes.Length)
            {
                // Length is divided by 3600 with integer division, so 5400 shows as 1 hour. The
                // price is the third comma field, and without one the label reads free.
                int hour = mXmls[i].Length / 3600;
                string cost = "免费";
                string[] prices = mXmls[i].price.Split(',');
                if(prices.Length >= 3)
                {
                    cost = prices[2];
                }
                mTimes[i].text = "探索" + hour + "小时     " + cost;
            }
        }
    }

    void OnClickTime()
    {
        string name = UIButton.current.name;
        // The index comes from the button name: "Time2" gives 2, which selects mXmls[1]. The index
        // <= Count check skips buttons that have no config.
        int index = int.Parse(name.Replace("Time", string.Empty));
        if (onTrigger != null && index <= mXmls.Count)
        {
            onTrigger("DoExplore", mXmls[index - 1].Length);
        }
    }

    void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
