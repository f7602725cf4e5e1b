/*
 * Row for one dungeon team: shows the team name, level and member count, and its join button
 * raises "Join_copy_team" with the team id.
 */
using UnityEngine;
using Cross;

public class UIArmyCopyBigTeamItemRenderer : UIItemRenderer 
{
    private UILabel mTitle;
    private UIGoodsItemRenderer mHero;
    private UILabel mName;
    private UILabel mLv;
    private UILabel mNum;
    private UIButton mJoinBtn;
    
    protected override void Start()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title/Label");
        mHero = UnityHelper.Get<UIGoodsItemRenderer>(transform, "GoodsItemRenderer");
        mName = UnityHelper.GetLabel(transform, "NameLabel");
        mLv = UnityHelper.GetLabel(transform, "LvLabel");
        mNum = UnityHelper.GetLabel(transform, "NumLabel");
        mJoinBtn = UnityHelper.GetButton(transform, "JoinBtn");

        base.Start();

        EventDelegate.Add(mJoinBtn.onClick, OnJoin);
    }

    protected override void CommitData()
    {
        if (mData!=null)
        {
            FamilyBigTeamValue data=mData as FamilyBigTeamValue;
            mTitle.text = data.teamname + "的队伍";
            // The hero is wrapped in a ResourceValue with ctype "hero" so the shared goods
            // renderer can show it; only id and ctype are set.
            ResourceValue body = new ResourceValue();
            body.id = data.hero_id;
            body.ctype = "hero";
            
            mHero.Data = body.ToValue();

            mName.text = data.teamname;
            mLv.text = data.level.ToString();
            // Example: cur_num 3 and max_num 5 show "人数:3/5" in green.
            mNum.text = "[42FF00]人数:" + data.cur_num + "/" + data.max_num + "[-]";
        }
    }

    private void OnJoin()
    {
        AudioManager.PlayButtonSound();
        FamilyBigTeamValue data = mData as FamilyBigTeamValue;

        eventHandler("Join_copy_team", data.team_id);
    }
}
