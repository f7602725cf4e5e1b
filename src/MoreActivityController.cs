using UnityEngine;

/// <summary>
/// The activities screen: a tab button per activity (Tabs/&lt;module name&gt;) and the chosen
/// activity's screen, the root of its module, under Content. It opens on the tab of
/// MoreActivityModel.defaultModule when there is one, else on the first.
/// </summary>
public class MoreActivityController : Controller
{
    /// <summary>
    /// The tabs in order: the activity id (MoreActivityModel.selectID, the welfare activity page asks
    /// for its text), the module of the screen and the caption.
    /// </summary>
    private static readonly MoreActivityBtnValue[] TABS =
    {
        Tab(0, "GrowthProject", "成长计划"),
        Tab(0, "VipWelfare", "VIP福利"),
        Tab(1, "WelfareActivity", "福利活动"),
        Tab(0, "TreasureBuff", "宝物收集"),
        Tab(0, "ActiveNum", "礼包兑换"),
        Tab(0, "LuxuryDraw", "豪华抽奖"),
        Tab(0, "RechargeRelax", "充值放送"),
        Tab(0, "BoxPresents", "开箱有礼"),
    };

    private MoreActivityModel mModel;
    private Transform mContent;
    private GameObject mScreen;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<MoreActivityModel>();
        mContent = UnityHelper.Get<Transform>(transform, "Content");
        MoreActivityBtnValue first = TABS[0];
        foreach (MoreActivityBtnValue tab in TABS)
        {
            UIButton button = UnityHelper.GetButton(transform, "Tabs/" + tab.moduleName);
            UnityHelper.GetLabel(button, "Label").text = tab.activityName;
            MoreActivityBtnValue clicked = tab;
            EventDelegate.Add(button.onClick, delegate() { ShowTab(clicked); });
            if (tab.moduleName == mModel.defaultModule)
            {
                first = tab;
            }
        }
        UnityHelper.Get<UIGrid>(transform, "Tabs").repositionNow = true;
        mModel.defaultModule = null;
        ShowTab(first);
    }

    /// <summary>
    /// Shows the tab's screen, made anew unless it is the one shown: then the screen is only told
    /// "ChangeActivity".
    /// </summary>
    private void ShowTab(MoreActivityBtnValue tab)
    {
        mModel.selectID = tab.id;
        if (mScreen != null && mScreen.name == tab.moduleName)
        {
            mModel.NotifyAnObserver("ChangeActivity", tab);
            return;
        }
        if (mScreen != null)
        {
            Destroy(mScreen);
        }
        mScreen = Instantiate(AssetManager.Load(AssetURI.GetModulePath(tab.moduleName))) as GameObject;
        mScreen.name = tab.moduleName;
        mScreen.transform.SetParent(mContent, false);
    }

    private static MoreActivityBtnValue Tab(int id, string moduleName, string activityName)
    {
        MoreActivityBtnValue tab = new MoreActivityBtnValue();
        tab.id = id;
        tab.moduleName = moduleName;
        tab.activityName = activityName;
        return tab;
    }
}
