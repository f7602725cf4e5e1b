/*
 * VIP daily welfare screen. Start finds its child objects by path, lays them out for the screen
 * height and aspect, subscribes to VipWelfareModel and requests the welfare data. The data
 * notification fills the reward list from the model, titles it with the user's VIP level and sets
 * the claim button from rewardStatus. The claim notification only refreshes the button. Claiming
 * is blocked locally below VIP 1, and both observers are removed in OnDestroy.
 */
using UnityEngine;

public class VipWelfareController : UIScriptBehaviour
{
    private GameObject mVipWelfare;
    private GameObject mVipWelfareDesc;
    private UIButton mGetWelfare;
    private UIButton mVipPrerogative;
    private UIPanel mListPanel;
    private UILabel mVipWelfareLevelTitle;
    private UITexture mGirl;
    private UIListContent mListContent;

    private VipWelfareModel mVipWelfareModel;

    protected override void Start()
    {
        // InitView must run before InitEvent, because InitEvent adds click handlers to the buttons
        // that InitView looks up.
        InitView();
        InitEvent();
    }

    void Update()
    {

    }

    void OnDestroy()
    {
        if (mVipWelfareModel != null)
        {
            mVipWelfareModel.RemoveObserver("get_vip_welfare_data_success", OnGetVipWelfareDataSuccess);
            mVipWelfareModel.RemoveObserver("get_vip_welfare_reward_success", OnGetVipWelfareSuccess);
        }
    }

    void InitView()
    {
        mVipWelfare = UnityHelper.GetObject(transform, "VipWelfare");
        mVipWelfareDesc = UnityHelper.GetObject(transform, "Description");
        mGetWelfare = UnityHelper.GetButton(transform, "VipWelfare/GetWelfare");
        mVipPrerogative = UnityHelper.GetButton(transform, "Description/VipPrerogative");
        mListPanel = UnityHelper.Get<UIPanel>(transform, "VipWelfare/ScrollPanel");
        mVipWelfareLevelTitle = UnityHelper.GetLabel(transform, "VipWelfare/Title/Label");
        mGirl = UnityHelper.Get<UITexture>(transform, "Girl");

        mListContent = mListPanel.GetComponentInChildren<UIListContent>();
        // Rows are instanced from the VipWelfareItemRenderer prefab of the VipWelfare module.
        mListContent.ItemRenderer = AssetManager.LoadAtModule("VipWelfareItemRenderer", "VipWelfare");

        layout();
    }

    void InitEvent()
    {
        mVipWelfareModel = ModelManager.GetModel<VipWelfareModel>();
        mVipWelfareModel.AddObserver("get_vip_welfare_data_success", OnGetVipWelfareDataSuccess);
        mVipWelfareModel.AddObserver("get_vip_welfare_reward_success", OnGetVipWelfareSuccess);

        EventDelegate.Add(mGetWelfare.onClick, OnClickGetWelfareReward);
        EventDelegate.Add(mVipPrerogative.onClick, OnClickVipPrerogative);

        // The request is sent after the observers are added, so the reply's notification reaches
        // this screen.
        mVipWelfareModel.DoGetVipWelfareData();
    }

    void OnGetVipWelfareDataSuccess(object data)
    {
        // rewardStatus 2 means today's reward is already taken, so the button is disabled; any
        // other value enables it.
        mGetWelfare.isEnabled = mVipWelfareModel.rewardStatus == 2 ? false : true;
        mListContent.DataProvider = mVipWelfareModel.vipWelfareRewardCollection;
        UserValue user = GlobalModel.GetUser();
        // Users without a VIP level get a VIP1 title, matching the level-1 rewards the model loads
        // for them.
        if (user.vip_lv <= 0)
            mVipWelfareLevelTitle.text = string.Format("VIP1 每日福利");
        else
            mVipWelfareLevelTitle.text = string.Format("VIP{0}每日福利",user.vip_lv);
    }

    void OnGetVipWelfareSuccess(object data)
    {
        // A successful claim sets rewardStatus to 2 in the model, so this disables the button.
        mGetWelfare.isEnabled = mVipWelfareModel.rewardStatus == 2 ? false : true;
    }

    void OnClickGetWelfareReward()
    {
        
        // Non-VIP users get a hint label and no request is sent.
        if (GlobalModel.GetUser().vip_lv <= 0)
            LabelAlert.Show("成为VIP玩家可每日领取福利哦！");
        else
            mVipWelfareModel.DoGetVipWelfareReward();
    }

    void OnClickVipPrerogative()
    {
        RechargePopup.Show(2);
    }

    void layout()
    {
        // Positions follow the real screen height. For a RealHeight of 1136 the welfare panel sits
        // at y -866, the girl at -468 and the description at -388.
        mVipWelfare.transform.localPosition = new Vector3(0, -Config.RealHeight + 270, 0);
        mGirl.transform.localPosition = new Vector3(160, -Config.RealHeight / 2 + 100, 0);
        mVipWelfareDesc.transform.localPosition = new Vector3(-205, -Config.RealHeight / 2 + 180, 0);

        // On screens with an aspect above 0.7 the description shrinks to 80% and moves 30 units
        // lower.
        if (Config.Aspect > 0.7f)
        {
            mVipWelfareDesc.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            mVipWelfareDesc.transform.localPosition = new Vector3(-205, -Config.RealHeight / 2 + 150, 0);
        }
    }
}
