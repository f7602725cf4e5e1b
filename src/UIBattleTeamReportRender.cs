/*
 * One report row: a result sprite, and attacker and defender heads taken from the round's first
 * two user entries. Clicking Check raises CheckReport with the round's battle key through the
 * list's event handler.
 */
using UnityEngine;

public class UIBattleTeamReportRender : UIItemRenderer
{
    UISprite mResult;
    UIBattleTeamHeadRender mAttacker;
    UIBattleTeamHeadRender mDefender;

    protected override void Start()
    {
        mResult = UnityHelper.GetSprite(transform, "Result");
        mAttacker = UnityHelper.Get<UIBattleTeamHeadRender>(transform, "Attacker");
        mDefender = UnityHelper.Get<UIBattleTeamHeadRender>(transform, "Defender");
        UIButton btn = UnityHelper.GetButton(transform, "Check");
        EventDelegate.Add(btn.onClick, OnClickCheck);
        base.Start();
    }

    protected override void CommitData()
    {
        BattleTeamRoundValue roundValue = mData as BattleTeamRoundValue;
        if (roundValue != null)
        {
            // winSide 1 shows "win"; any other value shows "lose".
            mResult.spriteName = roundValue.winSide == 1 ? "win" : "lose";
            // With fewer than two entries, both heads keep their previous data.
            if (roundValue.userinfo.Length > 1)
            {
                mAttacker.Data = roundValue.userinfo[0];
                mDefender.Data = roundValue.userinfo[1];
            }
        }
    }

    void OnClickCheck()
    {
        BattleTeamRoundValue roundValue = mData as BattleTeamRoundValue;
        if (roundValue != null && eventHandler != null)
        {
            eventHandler("CheckReport", roundValue.battleKey);
        }
    }
}
