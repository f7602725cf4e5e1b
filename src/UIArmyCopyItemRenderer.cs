/*
 * Card for one army group dungeon: loads its cover and name from the XmlBpDungeon row for fuid and
 * shows the team count. Status 1 marks the dungeon as open, status 2 as cleared, and any other
 * status as locked. For a locked dungeon the card tints the cover and explains the unlock
 * condition, using the level of the teachInfo entry with tid 200003. OnClick applies the same
 * rule, opening the team window for unlocked dungeons and otherwise showing the condition as an
 * alert. The reward button raises "Open_copy_reward_win" with the data.
 */
using Cross;
using UnityEngine;

public class UIArmyCopyItemRenderer : UIItemRenderer 
{
    private UITexture mCopyImage;
    private UILabel mCopyName;
    private UILabel mConditionLabel;
    private UILabel mClearanceLabel;
    private UILabel mCurrentTeamLabel;

    private UIButton mRewardBtn;
    
    protected override void Start()
    {
        mCopyImage = UnityHelper.Get<UITexture>(transform, "CopyImage");
        mCopyName = UnityHelper.GetLabel(transform, "CopyName");
        mConditionLabel = UnityHelper.GetLabel(transform, "ConditionLabel");
        mClearanceLabel = UnityHelper.GetLabel(transform, "ClearanceLabel");
        mCurrentTeamLabel = UnityHelper.GetLabel(transform, "CurrentTeamLabel");
        mRewardBtn = UnityHelper.GetButton(transform, "RewardBtn");

        base.Start();
        
        EventDelegate.Add(mRewardBtn.onClick, OnReward);
    }

    protected override void CommitData()
    {
        if (mData!=null)
        {
            FamilyFubenListValue data=mData as FamilyFubenListValue;
            XmlBpDungeon dungeon=XmlModel.Get<XmlBpDungeon>(data.fuid);
            mCopyImage.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath(dungeon.cover_image));
            // MakePixelPerfect sizes the texture to the loaded cover, so each cover image sets the
            // card's picture size.
            mCopyImage.MakePixelPerfect();
            mCurrentTeamLabel.text = "[00ff00]当前队伍:[-]  " + data.num;
            mCopyName.text = dungeon.name;
            if (data.status == 1)
            {
                mClearanceLabel.text = string.Empty;
                mCopyImage.color = Color.white;
                mConditionLabel.text = string.Empty;
            }
            else if (data.status == 2)
            {
                mClearanceLabel.text = "已通关";
                mCopyImage.color = Color.white;
                mConditionLabel.text = string.Empty;
            }
            else
            {
                mClearanceLabel.text = string.Empty;
                // Locked covers are tinted by dropping the red channel; open ones are set back to
                // white so an earlier tint doesn't remain.
                mCopyImage.color = new Color(0, 1, 1);
                ArmyGroupModel model = ModelManager.GetModel<ArmyGroupModel>();
                int lv = 0;
                // The loop doesn't stop at a match, so with duplicate tids the last entry's level
                // is used; with no match, lv stays 0.
                for (int i = 0; i < model.MyFamilyData.teachInfo.Count; i++)
                {
                    FamilyTeachInfoValue temp = model.MyFamilyData.teachInfo[i];
                    if (temp.tid == 200003)
                    {
                        lv = temp.lv;
                    }
                }
                // With next_bpdungeon above 300002 and the level already reached, the condition
                // names the dungeon whose id is one less. Otherwise a level shortfall shows the
                // needed level, e.g. "…达到3" when lv is 2 and open_bpdungeon_lv is 3. If neither
                // holds, the label keeps its earlier text.
                if (dungeon.next_bpdungeon > 300002 && lv >= dungeon.open_bpdungeon_lv)
                {
                    XmlBpDungeon dung = XmlModel.Get<XmlBpDungeon>(dungeon.id - 1);
                    mConditionLabel.text = "开启条件：通关" + dung.name;
                }
                else if (lv < dungeon.open_bpdungeon_lv)
                {
                    mConditionLabel.text = "开启条件：帮派副本等级达到" + dungeon.open_bpdungeon_lv;
                }
            }
        }
    }

    private void OnClick()
    {
        FamilyFubenListValue data = mData as FamilyFubenListValue;
        // Any non-zero status counts as unlocked here, which covers the 1 and 2 cases of
        // CommitData.
        if (data.status != 0)
        {
            eventHandler("Open_copy_team_win", mData);
        }
        else
        {
            XmlBpDungeon dungeon = XmlModel.Get<XmlBpDungeon>(data.fuid);
            ArmyGroupModel model = ModelManager.GetModel<ArmyGroupModel>();
            int lv = 0;
            for (int i = 0; i < model.MyFamilyData.teachInfo.Count; i++)
            {
                FamilyTeachInfoValue temp = model.MyFamilyData.teachInfo[i];
                if (temp.tid == 200003)
                {
                    lv = temp.lv;
                }
            }
            // This repeats CommitData's unlock rule; changing one without the other makes the card
            // text and the alert disagree.
            if (dungeon.next_bpdungeon > 300002 && lv >= dungeon.open_bpdungeon_lv)
            {
                XmlBpDungeon dung = XmlModel.Get<XmlBpDungeon>(dungeon.id - 1);
                LabelAlert.Show("开启条件：通关" + dung.name);
            }
            else if (lv < dungeon.open_bpdungeon_lv)
            {
                LabelAlert.Show("开启条件：帮派副本等级达到" + dungeon.open_bpdungeon_lv);
            }
        }
    }

    private void OnReward()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Open_copy_reward_win", mData);
    }
}
