using UnityEngine;

/// <summary>
/// The layout of a presents tracker (送礼活动): the activity time and text, the progress towards the
/// next reward (bar and count, or the complete label once reached) and that reward, under Reward
/// with the condition line. A subclass fills it from its own model.
/// </summary>
public abstract class HeroPresentsController : Controller
{
    protected UILabel mActivityTime;
    protected UILabel mDescription;
    protected UILabel mRewardConditions;
    protected UILabel mProgressLabel;
    protected UILabel mCompleteLabel;
    protected UIProgressBar mProgressBar;
    protected GameObject mReward;
    protected UIListContent mListContent;

    protected virtual void InitView()
    {
        mActivityTime = UnityHelper.GetLabel(transform, "ActivityTime");
        mDescription = UnityHelper.GetLabel(transform, "Description");
        mProgressBar = UnityHelper.Get<UIProgressBar>(transform, "ProgressBar");
        mProgressLabel = UnityHelper.GetLabel(transform, "ProgressBar/Label");
        mCompleteLabel = UnityHelper.GetLabel(transform, "CompleteLabel");
        mReward = UnityHelper.GetObject(transform, "Reward");
        mRewardConditions = UnityHelper.GetLabel(transform, "Reward/Conditions");
        mListContent = UnityHelper.Get<UIListContent>(transform, "Reward/ScrollView/ListContent");
    }
}
