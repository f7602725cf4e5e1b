/*
 * Start finds the strip, the popup and the two buttons, hides the popup, subscribes to the model's
 * four notices and then asks for the boss's state, so the observers are in place before that
 * request goes out. The status reply and the attack reply both go to OnBossBattle, which hands
 * their data to the strip as it comes. A top ten reply opens the popup with its data, and a reward
 * push opens RewardPopup with the reward list. OnDestroy removes the same four observers.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world boss module (opened from the activity hall): the countdown strip (BossBattleTimeKiller)
/// with the boss's status, the attack, the damage top ten (DangerPopupController) and the rewards the
/// server pushes when the boss falls.
/// </summary>
public class BossBattleController : Controller
{
    private BossBattleModel mModel;
    private BossBattleTimeKiller mTimeKiller;
    private DangerPopupController mDangerPopup;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<BossBattleModel>();

        mTimeKiller = UnityHelper.Get<BossBattleTimeKiller>(transform, "TimeKiller");
        mDangerPopup = UnityHelper.Get<DangerPopupController>(transform, "DangerPopup");
        mDangerPopup.gameObject.SetActive(false);
        EventDelegate.Add(UnityHelper.GetButton(transform, "AttackBtn").onClick, OnAttack);
        EventDelegate.Add(UnityHelper.GetButton(transform, "TopTenBtn").onClick, OnTopTen);

        mModel.AddObserver("getBossBattleResult", OnBossBattle);
        mModel.AddObserver("attackBoss", OnBossBattle);
        mModel.AddObserver("getTopTenResult", OnTopTenResult);
        mModel.AddObserver("getBossReward", OnBossReward);

        base.Start();
        mModel.DoGetBossBattleRequest();
    }

    protected override void OnDestroy()
    {
        // mModel stays null if the object is destroyed before Start ran, and then there is nothing
        // to remove.
        if (mModel != null)
        {
            mModel.RemoveObserver("getBossBattleResult", OnBossBattle);
            mModel.RemoveObserver("attackBoss", OnBossBattle);
            mModel.RemoveObserver("getTopTenResult", OnTopTenResult);
            mModel.RemoveObserver("getBossReward", OnBossReward);
        }
        base.OnDestroy();
    }

    private void OnAttack()
    {
        AudioManager.PlayButtonSound();
        mModel.DoAttackBossRequest();
    }

    private void OnTopTen()
    {
        AudioManager.PlayButtonSound();
        mModel.DoGetTopTenRequest();
    }

    private void OnBossBattle(object data)
    {
        mTimeKiller.Data = data;
    }

    private void OnTopTenResult(object data)
    {
        mDangerPopup.gameObject.SetActive(true);
        mDangerPopup.Data = data;
    }

    private void OnBossReward(object data)
    {
        RewardPopup.Show((data as BossBattleNormalRewardVO).reward);
    }
}
