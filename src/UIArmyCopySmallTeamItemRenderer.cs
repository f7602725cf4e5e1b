/*
 * Fills one row of a small-team list from a FamilySmallTeamValue and turns a click on its fight
 * button into a "Copy_team_go_fight" event for the owning list. Start looks up the child widgets
 * by path and wires the button, and CommitData then reads mData, which must be a
 * FamilySmallTeamValue, to set the title, hero icon and labels. Only a row with pri 1 shows the
 * title bar and the button. The button is enabled only when that row's userid equals the logged-in
 * user's id.
 */
using UnityEngine;

public class UIArmyCopySmallTeamItemRenderer : UIItemRenderer {

    private UISprite mTitle;
    private UILabel mTitleLabel;

    private UIGoodsItemRenderer mHero;
    private UILabel mName;
    private UILabel mLv;
    private UILabel mNum;
    private UIButton mFightBtn;
    private UILabel mFightLabel;

    protected override void Start()
    {
        mTitle = UnityHelper.GetSprite(transform, "Title");
        mTitleLabel = UnityHelper.GetLabel(mTitle, "Label");

        mHero = UnityHelper.Get<UIGoodsItemRenderer>(transform, "GoodsItemRenderer");
        mName = UnityHelper.GetLabel(transform, "NameLabel");
        mLv = UnityHelper.GetLabel(transform, "LvLabel");
        mNum = UnityHelper.GetLabel(transform, "NumLabel");
        mFightBtn = UnityHelper.GetButton(transform, "FightBtn");
        mFightLabel = UnityHelper.GetLabel(mFightBtn, "Label");

        base.Start();

        EventDelegate.Add(mFightBtn.onClick, OnFight);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            FamilySmallTeamValue val = mData as FamilySmallTeamValue;

            // Only rows with pri 1 get the header. With cur_num 2 and max_num 3 the title is the
            // nickname followed by a green "人数:2/3"; the [00da00] prefix is an NGUI colour tag.
            if (val.pri == 1)
            {
                mTitle.gameObject.SetActive(true);
                mTitleLabel.text = val.nickname + "  [00da00]人数:" + val.cur_num + "/" + val.max_num;
                mFightBtn.gameObject.SetActive(true);

                if (val.userid == GlobalModel.GetUser().id)
                {
                    mFightLabel.text = "开战";
                    mFightBtn.isEnabled = true;
                }
                else
                {
                    mFightLabel.text = "等待开战";
                    mFightBtn.isEnabled = false;
                }

            }
            else
            {
                mFightBtn.gameObject.SetActive(false);
                mTitle.gameObject.SetActive(false);
            }


            // The portrait is drawn by a nested goods renderer, so the hero id is wrapped in a
            // ResourceValue of type "hero" and passed to it as Data.
            ResourceValue data = new ResourceValue();
            data.id = val.hero_id;
            data.ctype = "hero";
            mHero.Data = data.ToValue();
            mName.text = val.nickname;
            mLv.text = val.level.ToString();
            mNum.text = "[42FF00]" + val.battle_num + "[-]";
        }
    }

    private void OnFight()
    {
        AudioManager.PlayButtonSound();
        eventHandler.Invoke("Copy_team_go_fight", null);

    }
}
