/*
 * Fills one row of the family list from a FamilyListValue and reports clicks to the list through
 * eventHandler. The apply button switches between applying and cancelling according to have_apply.
 * The MoreBackground button is shown only on the row whose family_id is 999999, and clicking it
 * asks for more families with "Get_more_family". mData must be a FamilyListValue, because
 * CommitData sets the labels from it and OnApply reads have_apply from the same object.
 */
using UnityEngine;

public class UIArmyGroupItemRenderer : UIItemRenderer
{
    private UILabel mArmyGroupName;

    private UILabel mArmyGroupLv;

    private UILabel mArmyChiefName;

    private UILabel mArmyChiefLv;

    private UILabel mMemberNum;

    private UILabel mDeclarationInfoLabel;

    private UIButton mApplyBtn;

    private UILabel mRankNum;

    private UIButton mMoreBtn;


    protected override void Start()
    {
        mArmyGroupName = UnityHelper.GetLabel(transform, "Title/NameLabel");
        mArmyGroupLv = UnityHelper.GetLabel(transform, "Title/LvNum");
        mRankNum = UnityHelper.GetLabel(transform, "Title/RankBg/Label");
        mArmyChiefName = UnityHelper.GetLabel(transform, "ArmyChiefName");
        mArmyChiefLv = UnityHelper.GetLabel(transform, "ArmyChiefLv");
        mMemberNum = UnityHelper.GetLabel(transform, "MemberNum");
        mDeclarationInfoLabel = UnityHelper.GetLabel(transform, "DeclarationInfoLabel");
        mApplyBtn = UnityHelper.GetButton(transform, "ApplyBtn");
        mMoreBtn = UnityHelper.GetButton(transform, "MoreBackground");

        base.Start();

        EventDelegate.Add(mApplyBtn.onClick, OnApply);
        EventDelegate.Add(mMoreBtn.onClick, OnMore);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            FamilyListValue val = mData as FamilyListValue;

            if (val.family_id == 999999)
            {
                mMoreBtn.gameObject.SetActive(true);
            }
            else
            {
                mMoreBtn.gameObject.SetActive(false);
            }

            mArmyGroupName.text = val.family_name;
            mArmyGroupLv.text = val.level.ToString();
            mArmyChiefName.text = val.owner_name;
            // An own_lv of 12 shows as "Lv.12", and the member label joins the two counts, for
            // example "18/30".
            mArmyChiefLv.text = "Lv." + val.own_lv;
            mMemberNum.text = val.cur_player + "/" + val.max_player;
            mDeclarationInfoLabel.text = val.outside_desc;

            // A have_apply of 1 labels the button "取消申请", and any other value labels it "申请". The
            // text is written to the first UILabel found under the button.
            if (val.have_apply == 1)
            {
                mApplyBtn.GetComponentInChildren<UILabel>().text = "取消申请";
            }
            else
            {
                mApplyBtn.GetComponentInChildren<UILabel>().text = "申请";
            }
            mRankNum.text = val.index.ToString();
        }
    }

    private void OnApply()
    {
        AudioManager.PlayButtonSound();
        FamilyListValue val = mData as FamilyListValue;

        // The event matches the text set in CommitData. A have_apply of 1 sends
        // "Cance_apply_family" and anything else sends "Apply_family", both with the family_id.
        if (val.have_apply == 1)
        {
            eventHandler("Cance_apply_family", val.family_id);
        }
        else
        {
            eventHandler("Apply_family", val.family_id);
        }
    }

    private void OnMore()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Get_more_family", null);
    }
}
