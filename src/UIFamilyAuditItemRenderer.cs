/*
 * Fills one row of the join-request list from a FamilyAuditValue and lets the viewer accept or
 * reject that applicant. Both buttons build the same ASObject, with the applicant's user_id as
 * apply_id and is_batch 0. They differ only in the event name: "Agreed_to_join_family" or
 * "Refused_to_join_family".
 */
using UnityEngine;

public class UIFamilyAuditItemRenderer : UIItemRenderer
{
    private UILabel mName;

    private UILabel mLvLabel;

    private UILabel mCombatNum;

    private UILabel mRankNum;

    private UIGoodsItemRenderer mHeroIcon;

    private UIButton mAgreeButton;

    private UIButton mRefusalButton;


    protected override void Start()
    {
        mName = UnityHelper.Get<UILabel>(transform, "LeftTopCanvas/Name");
        mLvLabel = UnityHelper.Get<UILabel>(transform, "LeftTopCanvas/LvLabel");
        mCombatNum = UnityHelper.Get<UILabel>(transform, "CombatLabel/CombatNum");
        mRankNum = UnityHelper.Get<UILabel>(transform, "AthleticsRankLabel/RankNum");
        mHeroIcon = UnityHelper.Get<UIGoodsItemRenderer>(transform, "HeroIcon");
        mAgreeButton = UnityHelper.Get<UIButton>(transform, "AgreeButton");
        mRefusalButton = UnityHelper.Get<UIButton>(transform, "RefusalButton");

        base.Start();

        EventDelegate.Add(mAgreeButton.onClick, OnAgreeClick);
        EventDelegate.Add(mRefusalButton.onClick, OnRefusalClick);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            FamilyAuditValue val = mData as FamilyAuditValue;
            mName.text = val.nickname;
            mLvLabel.text = "Lv." + val.level;
            // btscore and order_num are shown as plain numbers, while level gets a "Lv." prefix.
            mCombatNum.text = val.btscore.ToString();
            mRankNum.text = val.order_num.ToString();

            ResourceValue resource = new ResourceValue();
            resource.id = val.hero_id;
            resource.ctype = "hero";
            // The portrait is a nested goods renderer, so the hero id is passed in as a
            // ResourceValue of type "hero".
            mHeroIcon.Data = resource.ToValue();
        }
    }

    private void OnAgreeClick()
    {
        AudioManager.PlayButtonSound();

        FamilyAuditValue val = mData as FamilyAuditValue;
        ASObject param = new ASObject();
        param["apply_id"] = val.user_id;
        // This row always sends is_batch 0 for the one applicant it shows.
        param["is_batch"] = 0;

        eventHandler("Agreed_to_join_family", param);

    }

    private void OnRefusalClick()
    {
        AudioManager.PlayButtonSound();

        FamilyAuditValue val = mData as FamilyAuditValue;
        ASObject param = new ASObject();
        param["apply_id"] = val.user_id;
        param["is_batch"] = 0;

        eventHandler("Refused_to_join_family", param);
    }
}
