using UnityEngine;

/// <summary>
/// One day of the recharge giveaway's preview list (RechargeRelaxController): the day, mData being a
/// RechargeRelaxAccListValue; a click raises "Preview_box" with it.
/// </summary>
public class UIRewardPreviewItemRenderer : UIItemRenderer
{
    private UILabel mDayLabel;

    protected override void Start()
    {
        mDayLabel = UnityHelper.GetLabel(transform, "Day");
        base.Start();
    }

    protected override void CommitData()
    {
        RechargeRelaxAccListValue value = mData as RechargeRelaxAccListValue;
        if (value != null)
        {
            mDayLabel.text = "第" + value.day + "天";
        }
    }

    void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler("Preview_box", mData);
        }
    }
}
