/*
 * Shows the time, title and description of the welfare activity selected in MoreActivityModel.
 * Start subscribes to the welfare model's INIT_SUCCEED and to MoreActivityModel's ChangeActivity,
 * then loads the current selection at once. Each selection uses the cached WelfareActivityValue
 * when the model has one. Otherwise it asks the model to fetch the value, and the reply arrives
 * through OnInitSucceed. Both observers are removed in OnDestroy.
 */
using UnityEngine;

public class WelfareActivityController : UIScriptBehaviour
{
    private UILabel mTime;

    private UILabel mTitle;

    private UILabel mDescription;

    private WelfareActivityModel mModel;

    private MoreActivityModel mActivityModel;

    protected override void Start()
    {
        mTime = UnityHelper.GetLabel(transform, "Time");
        mTitle = UnityHelper.GetLabel(transform, "Center/Title");
        mDescription = UnityHelper.GetLabel(transform, "Center/Description");

        // On screens with an aspect above 0.73 the Center group is scaled to 95%.
        if (Config.Aspect > 0.73f)
        {
            GameObject center = UnityHelper.GetObject(transform, "Center");
            center.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
        }

        mModel = ModelManager.GetModel<WelfareActivityModel>();
        mModel.AddObserver(WelfareActivityEventType.INIT_SUCCEED, OnInitSucceed);

        mActivityModel = ModelManager.GetModel<MoreActivityModel>();
        mActivityModel.AddObserver("ChangeActivity", OnChangeActivity);

        // This direct call shows the current selection without waiting for a ChangeActivity
        // notification.
        OnChangeActivity(null);

        base.Start();
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(WelfareActivityEventType.INIT_SUCCEED, OnInitSucceed);
            mModel = null;
        }

        if (mActivityModel != null)
        {
            mActivityModel.RemoveObserver("ChangeActivity", OnChangeActivity);
            mActivityModel = null;
        }
    }

    void OnChangeActivity(object data)
    {
        WelfareActivityValue activityData = mModel.GetActivityData(mActivityModel.selectID);
        if (activityData != null)
        {
            OnInitSucceed(activityData);
        }
        else
        {
            mModel.DoInitialize(mActivityModel.selectID);
        }
    }

    /// <summary>
    /// The handler does not check which id a value belongs to, so the labels show whichever value
    /// was notified last.
    /// </summary>
    void OnInitSucceed(object data)
    {
        WelfareActivityValue value = data as WelfareActivityValue;
        if (value != null)
        {
            mTime.text = value.time;
            mTitle.text = value.title;
            // Literal backslash-n pairs in the description become real line breaks.
            mDescription.text = value.description.Replace("\\n", "\n");
        }
    }
}

/// <summary>
/// These are event name constants shared by WelfareActivityModel and its observers.
/// </summary>
public class WelfareActivityEventType
{
    public const string INIT_SUCCEED = "InitSucceed";
}
