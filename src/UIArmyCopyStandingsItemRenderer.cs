/*
 * Fills one row of a battle-record list from a CopyBattleTeamFightValue: a "第N场" title, two
 * portraits taken from userinfo[0] and userinfo[1], and a win or lose sprite. Both portraits use
 * the common HeadIcon atlas. The frame sprites and name colour come from each hero's quality in
 * XmlHero. The check button passes the row's battleKey to ReportModel.DoReport.
 */
using UnityEngine;

public class UIArmyCopyStandingsItemRenderer : UIItemRenderer
{
    //标题
    private UILabel mTitleLabel;
    //玩家
    private UISprite mPlayerColor;
    private UISprite mPlayerFrame;
    private UISprite mPlayerIcon;
    private UILabel mPlayerName;
    //老虎
    private UISprite mBossColor;
    private UISprite mBossFrame;
    private UISprite mBossIcon;
    private UILabel mBossName;
    //胜负
    private UISprite mState;

    private UIButton mCheckBtn;


    protected override void Start()
    {
        //标题
        mTitleLabel = UnityHelper.GetLabel(transform, "Title/Label");
        //玩家
        mPlayerColor = UnityHelper.GetSprite(transform, "Player/Color");
        mPlayerFrame = UnityHelper.GetSprite(transform, "Player/Border");
        mPlayerIcon = UnityHelper.GetSprite(transform, "Player/Icon");
        mPlayerName = UnityHelper.GetLabel(transform, "Player/Name");
        //老虎
        mBossColor = UnityHelper.GetSprite(transform, "Boss/Color");
        mBossFrame = UnityHelper.GetSprite(transform, "Boss/Border");
        mBossIcon = UnityHelper.GetSprite(transform, "Boss/Icon");
        mBossName = UnityHelper.GetLabel(transform, "Boss/Name");
        //结果
        mState = UnityHelper.GetSprite(transform, "State");
        //按钮
        mCheckBtn = UnityHelper.GetButton(transform, "CheckBtn");


        base.Start();

        EventDelegate.Add(mCheckBtn.onClick, OnCheck);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            CopyBattleTeamFightValue val = mData as CopyBattleTeamFightValue;

            // An index of 3 gives the title "第3场".
            mTitleLabel.text = "第" + val.index + "场";

            //玩家
            XmlHero playerXml = XmlModel.Get<XmlHero>(val.userinfo[0].heroid);
            // If the first side's hero is missing from XmlHero, the method returns here. The
            // icons, the second side and the result sprite then keep whatever they showed before.
            if (playerXml == null)
            {
                return;
            }

            GameObject iconTable = AssetManager.LoadAtCommon("HeadIcon");
            UIAtlas icon = iconTable.GetComponent<UIAtlas>();
            mPlayerIcon.atlas = icon;
            mPlayerIcon.spriteName = playerXml.head_icon;
            // Quality picks the sprites by suffix, so quality 4 gives "frame_color_4" and
            // "item_frame_4", and ColorConfig gives the name the colour for the same quality.
            mPlayerColor.spriteName = "frame_color_" + playerXml.quality;
            mPlayerFrame.spriteName = "item_frame_" + playerXml.quality;

            mPlayerName.text = val.userinfo[0].nickName;
            mPlayerName.color = ColorConfig.GetColor(playerXml.quality);

            //老虎
            XmlHero bossXml = XmlModel.Get<XmlHero>(val.userinfo[1].heroid);
            // The second side has the same early return, and in that case the result sprite is
            // left unset.
            if (bossXml == null)
            {
                return;
            }
            mBossIcon.atlas = icon;
            mBossIcon.spriteName = bossXml.head_icon;
            mBossColor.spriteName = "frame_color_" + bossXml.quality;
            mBossFrame.spriteName = "item_frame_" + bossXml.quality;

            mBossName.text = val.userinfo[1].nickName;
            mBossName.color = ColorConfig.GetColor(bossXml.quality);

            //结果
            if (val.winSide == 1)
            {
                // Only winSide 1 reaches this "win" sprite. Any other value, including 0, takes
                // the else branch and shows "lose".
                mState.spriteName = "win";
            }
            else
            {
                mState.spriteName = "lose";
            }
        }
    }

    private void OnCheck()
    {
        AudioManager.PlayButtonSound();
        // mData is read at click time, so the key sent is the one from the data committed most
        // recently.
        CopyBattleTeamFightValue val = mData as CopyBattleTeamFightValue;
        ReportModel model = ModelManager.GetModel<ReportModel>();
        model.DoReport(val.battleKey);
    }
}
