/*
 * Fills one row of the family member list from a FamilyMemberInfoValue. A button click raises
 * "Click_military_affairs" with the whole member data. The logged-in user's row is found by
 * matching user_id against GlobalModel's user. That row gets a highlighted background, shows the
 * remaining contribution from ArmyGroupModel's MyFamilyData.pcon, and labels the button "帮务".
 * Other rows hide that figure and label the button "找他". The same event is raised in both cases,
 * so the receiver has to tell them apart from the data.
 */
using UnityEngine;

public class UIFamilyMemberItemRenderer : UIItemRenderer
{
    private UISprite mBackground;

    private UILabel mMemName;

    private UILabel mLvLabel;

    private UILabel mCombatNum;

    private UILabel mOnlineLabel;

    private UIGoodsItemRenderer mHeroIcon;

    private UILabel mProfessionLabel;

    private UILabel mRankNum;

    private UILabel mToralNum;

    private UILabel mLaveLabel;

    private UILabel mLaveNum;

    private UIButton mBlueButton;

    private UILabel mBlueBtnLabel;

    private UILabel mStatusLabel;


    private ArmyGroupModel mFamilyModel;

    protected override void Start()
    {
        // The model is fetched once here, and CommitData later reads MyFamilyData from it for the
        // user's own row.
        mFamilyModel = ModelManager.GetModel<ArmyGroupModel>();

        mMemName = UnityHelper.Get<UILabel>(transform, "LeftTopCanvas/Name");
        mLvLabel = UnityHelper.Get<UILabel>(transform, "LeftTopCanvas/LvLabel");
        mCombatNum = UnityHelper.Get<UILabel>(transform, "CombatNum");
        mOnlineLabel = UnityHelper.Get<UILabel>(transform, "OnlineLabel");
        mHeroIcon = UnityHelper.Get<UIGoodsItemRenderer>(transform, "HeroIcon");
        mProfessionLabel = UnityHelper.Get<UILabel>(transform, "ProfessionLabel");
        mRankNum = UnityHelper.Get<UILabel>(transform, "AthleticsRankLabel/RankNum");
        mToralNum = UnityHelper.Get<UILabel>(transform, "TotalDedicationLabel/ToralNum");
        mLaveLabel = UnityHelper.Get<UILabel>(transform, "LaveDedicationLabel");
        mLaveNum = UnityHelper.Get<UILabel>(transform, "LaveDedicationLabel/LaveNum");
        mBlueButton = UnityHelper.Get<UIButton>(transform, "BlueButton");
        mBlueBtnLabel = UnityHelper.GetLabel(mBlueButton, "Label");
        mStatusLabel = UnityHelper.Get<UILabel>(transform, "StatusLabel");
        mBackground = UnityHelper.Get<UISprite>(transform, "Background");


        EventDelegate.Add(mBlueButton.onClick, OnBlueClick);
        base.Start();
    }


    protected override void CommitData()
    {
        if (mData != null)
        {
            FamilyMemberInfoValue val = mData as FamilyMemberInfoValue;
            mMemName.text = val.nickname;
            mLvLabel.text = "Lv." + val.level;
            mCombatNum.text = val.btscore.ToString();

            // An onls of 1 shows "在线", and any other value shows "离线".
            if (val.onls == 1)
            {
                mOnlineLabel.text = "在线";
            }
            else
            {
                mOnlineLabel.text = "离线";
            }

            ResourceValue resource = new ResourceValue();
            resource.id = val.hero_id;
            resource.ctype = "hero";
            mHeroIcon.Data = resource.ToValue();

            // family_place values 1, 2 and 3 map to leader, deputy and member. Any other value
            // leaves the label with its previous text.
            switch (val.family_place)
            {
                case 1:
                    mProfessionLabel.text = "帮主";
                    break;
                case 2:
                    mProfessionLabel.text = "副帮主";
                    break;
                case 3:
                    mProfessionLabel.text = "成员";
                    break;
            }

            mRankNum.text = val.order_num.ToString();
            mToralNum.text = val.contribute.ToString();

            //判断是否是用户本人
            if (val.user_id == GlobalModel.GetUser().id)
            {
                mBackground.spriteName = "rankings_selfcellbg";
                mLaveLabel.gameObject.SetActive(true);
                // The remaining contribution comes from the model rather than the row data, and it
                // is shown only on the user's own row.
                mLaveNum.text = mFamilyModel.MyFamilyData.pcon.ToString();
                mBlueBtnLabel.text = "帮务";
            }
            else
            {
                mBackground.spriteName = "rankings_cellbg";
                mLaveLabel.gameObject.SetActive(false);
                mBlueBtnLabel.text = "找他";
            }

            mStatusLabel.text = val.build_str;
        }
    }

    public void OnBlueClick()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Click_military_affairs", mData);
    }

}
