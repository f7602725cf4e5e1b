using UnityEngine;

/// <summary>
/// One day of the recharge giveaway's day list (RechargeRelaxController): the day and its gift,
/// mData being a RechargeRelaxAccListValue.
/// </summary>
public class UIRechargeRelaxRewardItemRenderer : UIItemRenderer
{
    private UILabel mDayLabel;
    private UIListContent mRewardList;

    protected override void Start()
    {
        mDayLabel = UnityHelper.GetLabel(transform, "Day");
        mRewardList = UnityHelper.Get<UIListContent>(transform, "Rewards");
        mRewardList.ItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
        base.Start();
    }

    protected override void CommitData()
    {
        RechargeRelaxAccListValue value = mData as RechargeRelaxAccListValue;
        if (value != null)
        {
            mDayLabel.text = "第" + value.day + "天";
            mRewardList.DataProvider = new ListCollection(value.reward);
        }
    }
}
