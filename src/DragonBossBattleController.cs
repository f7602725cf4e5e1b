/*
 * Start hides the fight panel, the portrait, the call button, the reward preview and the top ten.
 * It then wires the three buttons, subscribes to three model notices and only then asks for the
 * dragon's state. A state reply shows the fight panel and the portrait and hides the call button;
 * the no-dragon notice does the reverse. The reward button shows the preview without any request,
 * while the top ten button asks the model, and its reply opens the top ten with its data.
 * OnDestroy removes the three observers.
 */
using UnityEngine;

/// <summary>
/// The guild dragon boss module (opened from the guild's activity hall): the dragon's state on the
/// fight panel (DragonBossBattleAttack) with its portrait (DragonBossBattleItemRenderer), or the call
/// button while no dragon is called; the reward preview (DragonBossBattleReward) and the damage top ten
/// (DragonBossBattleTopTenController).
/// </summary>
public class DragonBossBattleController : Controller
{
    // The dragon's boss_id less this is its XmlBoss row (as DragonBossBattleAttack reads it).
    private const int BOSS_ID_BASE = 15251;

    private DragonBossBattleModel mModel;
    private DragonBossBattleAttack mAttack;
    private DragonBossBattleItemRenderer mBoss;
    private UIButton mCallBtn;
    private DragonBossBattleReward mReward;
    private DragonBossBattleTopTenController mTopTen;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<DragonBossBattleModel>();

        mAttack = UnityHelper.Get<DragonBossBattleAttack>(transform, "Attack");
        mAttack.gameObject.SetActive(false);
        mBoss = UnityHelper.Get<DragonBossBattleItemRenderer>(transform, "Boss");
        mBoss.gameObject.SetActive(false);
        mCallBtn = UnityHelper.GetButton(transform, "CallBtn");
        mCallBtn.gameObject.SetActive(false);
        EventDelegate.Add(mCallBtn.onClick, OnCall);
        mReward = UnityHelper.Get<DragonBossBattleReward>(transform, "Reward");
        mReward.gameObject.SetActive(false);
        EventDelegate.Add(UnityHelper.GetButton(transform, "RewardBtn").onClick, OnReward);
        mTopTen = UnityHelper.Get<DragonBossBattleTopTenController>(transform, "TopTen");
        mTopTen.gameObject.SetActive(false);
        EventDelegate.Add(UnityHelper.GetButton(transform, "TopTenBtn").onClick, OnTopTen);

        mModel.AddObserver("GetFamilyBossInfoResule", OnBossInfo);
        mModel.AddObserver("GetFamilyBossInfoResuleFalse", OnNoBoss);
        mModel.AddObserver("GetDragonTopTenResule", OnTopTenResult);

        base.Start();
        mModel.DoGetFamilyBossInfoRequest();
    }

    protected override void OnDestroy()
    {
        // mModel stays null if the object is destroyed before Start ran, and then there is nothing
        // to remove.
        if (mModel != null)
        {
            mModel.RemoveObserver("GetFamilyBossInfoResule", OnBossInfo);
            mModel.RemoveObserver("GetFamilyBossInfoResuleFalse", OnNoBoss);
            mModel.RemoveObserver("GetDragonTopTenResule", OnTopTenResult);
        }
        base.OnDestroy();
    }

    private void OnCall()
    {
        AudioManager.PlayButtonSound();
        // The request is passed null. This controller subscribes to no call notice, only to the
        // state notices.
        mModel.DoCallDragonRequest(null);
    }

    private void OnReward()
    {
        AudioManager.PlayButtonSound();
        mReward.gameObject.SetActive(true);
    }

    private void OnTopTen()
    {
        AudioManager.PlayButtonSound();
        mModel.DoGetDragonTopTenRequest();
    }

    private void OnBossInfo(object data)
    {
        DragonBossBattleVO vo = data as DragonBossBattleVO;
        // Hides the call button again in case OnNoBoss showed it earlier.
        mCallBtn.gameObject.SetActive(false);
        mAttack.Data = vo;
        mAttack.gameObject.SetActive(true);
        // For example, a boss_id of 15253 gives XmlBoss row 2.
        mBoss.Data = XmlModel.Get<XmlBoss>(vo.boss_id - BOSS_ID_BASE);
        mBoss.gameObject.SetActive(true);
    }

    private void OnNoBoss(object data)
    {
        mAttack.gameObject.SetActive(false);
        mBoss.gameObject.SetActive(false);
        mCallBtn.gameObject.SetActive(true);
    }

    private void OnTopTenResult(object data)
    {
        mTopTen.gameObject.SetActive(true);
        mTopTen.Data = data;
    }
}
