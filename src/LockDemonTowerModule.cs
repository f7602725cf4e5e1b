/*
 * Runs the tower screen, which shows the current floor's table data, rewards and challenge and
 * reset counts, runs the sweep countdown, and plays the defeat and climb animations between
 * floors. Requests go to LockDemonTowerModel. Its notifications either set mData and raise the
 * mInvalidMapData flag, which Update turns into a single CommitData redraw, or start the
 * floor-change animation chain. xmlData is shared state: CommitData and the special-reward view
 * both reload it for the current floor, and the background fade reads it when it finishes. The
 * fight, reset and sweep handlers read mData, so they expect tower data to have arrived.
 */
using LitJson;
using UnityEngine;

public class LockDemonTowerModule : MonoBehaviour
{
    public UITexture background;

    #region 当前层数据显示

    public UITexture backgroundTween;

    public UILabel curFloor;

    public UIButton ranking;

    public UIButton rewardPreview;

    public UIPanel interactionPanel;

    public UIButton mopUpButton;

    public UILabel mopUpLabel;

    public UILabel mopUpTimeLabel;

    public UILabel countDown;

    public UIButton resetButton;

    public UILabel resetCount;

    public UILabel condition;

    public UILabel challengeCount;

    public UILabel floorSilverNum;

    public UILabel floorSoulNum;

    public UIButton specialReward;

    public UILabel specialRewardLabel;

    public UIBossHalfBodyRender harfBodyRender;

    /// <summary>
    /// Taken lazily from the portrait's object. It fades the portrait out after a win and back in
    /// after the climb.
    /// </summary>
    TweenAlpha harfBodyRenderAlpha;

    public UIButton fightButton;

    public UILabel cardName;

    public UISprite vipBuyIcon;

    public UILabel vipBuyLabel;

    public UIButton close;

    #endregion

    /// <summary>
    /// These three sub-panels are created on first click and then kept. Only rewardPreviewGO is
    /// destroyed and cleared while the screen is alive.
    /// </summary>
    GameObject curFloorSpecialRewardGO; //查看当前层奖励

    GameObject rewardPreviewGO; //查看奖励预览

    GameObject rankListGO; //查看排行榜

    /// <summary>
    /// Dirty flag. It is set when new tower data arrives and consumed by Update, so several
    /// arrivals within one frame cause a single CommitData.
    /// </summary>
    bool mInvalidMapData = false;

    LockDemonTowerData mData; //锁妖数据模型

    LockDemonTowerModel mModel; //锁妖塔模型

    XmlTower xmlData; //表格数据

    GlobalModel mGlobalModel; //全局数据模型

    public UILabel resetButtonLabel;

    public UIAnimation towerTi;

    #region 系统初始化

    /// <summary>
    /// Counts plays of the tower animation during the climb. CardDisplayAnimation replays the
    /// animation until the count reaches 2, then sets it back to 0.
    /// </summary>
    private int tiPlayCount = 0;

    /// <summary>
    /// Observers are registered in Awake, before Start's InitializeData sends any requests, so the
    /// first replies are not missed.
    /// </summary>
    void Awake()
    {
        mModel = ModelManager.GetModel<LockDemonTowerModel>();
        mModel.AddObserver("GetTowerList", GetTowerListResult);
        mModel.AddObserver("GetTowerPreBuy", GetTowerPreBuyResult);
        mModel.AddObserver("WipeOutTowerSuccess", WipeOutTowerResult);
        mModel.AddObserver("ResetTowerSuccess", ResetTowerResult);
        mModel.AddObserver("FightTowerSuccess", FightTowerSuccessResult);
        mModel.AddObserver("TowerRankListResult", OnRankListResult);
    }

    void Start()
    {
        SubUserInfoController.Show(gameObject.transform, 22, -62);
        // Moves the panel down by RealHeight minus 210; with a RealHeight of 1136 it sits at y =
        // -926.
        interactionPanel.transform.localPosition = new Vector3(0, -(Config.RealHeight - 210), 0);
        EventDelegate.Add(fightButton.onClick, OnFight);
        EventDelegate.Add(resetButton.onClick, OnReset);
        EventDelegate.Add(specialReward.onClick, OnLookCurFloorSpecialReward);
        EventDelegate.Add(rewardPreview.onClick, OnRewardPreview);
        EventDelegate.Add(mopUpButton.onClick, OnMopUp);
        EventDelegate.Add(ranking.onClick, onRanking);
        EventDelegate.Add(close.onClick, onClose);
        InitializeData();
    }

    void Update()
    {
        if (mInvalidMapData)
        {
            // The flag is cleared first, and any later arrival sets it again for the next frame.
            mInvalidMapData = false;
            CommitData();
        }
    }

    void OnDestroy()
    {
        // StopMopUpTimer here also removes the per-tick handler, so no countdown keeps writing to
        // this screen's labels after it is destroyed.
        if (mModel != null)
        {
            StopMopUpTimer();
            mModel.RemoveObserver("GetTowerList", GetTowerListResult);
            mModel.RemoveObserver("GetTowerPreBuy", GetTowerPreBuyResult);
            mModel.RemoveObserver("WipeOutTowerSuccess", WipeOutTowerResult);
            mModel.RemoveObserver("ResetTowerSuccess", ResetTowerResult);
            mModel.RemoveObserver("FightTowerSuccess", FightTowerSuccessResult);
            mModel.RemoveObserver("TowerRankListResult", OnRankListResult);
        }
        if (fightButton != null)
        {
            EventDelegate.Remove(fightButton.onClick, OnFight);
        }
        if (resetButton != null)
        {
            EventDelegate.Remove(resetButton.onClick, OnReset);
        }
        if (specialReward != null)
        {
            EventDelegate.Remove(specialReward.onClick, OnLookCurFloorSpecialReward);
        }
        if (rewardPreview != null)
        {
            EventDelegate.Remove(rewardPreview.onClick, OnRewardPreview);
        }
        if (mopUpButton != null)
        {
            EventDelegate.Remove(mopUpButton.onClick, OnMopUp);
        }
        if (ranking != null)
        {
            EventDelegate.Remove(ranking.onClick, onRanking);
        }
        if (harfBodyRenderAlpha != null)
            EventDelegate.Remove(harfBodyRenderAlpha.onFinished, OnFightSuccess);

        // The background fade may still have OnBackgroundTweenComplete attached if the screen
        // closes in the middle of a fade.
        TweenAlpha tweenAlpha = backgroundTween.gameObject.GetComponent<TweenAlpha>();

        if (tweenAlpha != null)
            EventDelegate.Remove(tweenAlpha.onFinished, OnBackgroundTweenComplete);

        curFloorSpecialRewardGO = null;
        rewardPreviewGO = null;
        rankListGO = null;
    }

    /// <summary>
    /// 初始化界面数据
    /// </summary>
    private void InitializeData()
    {
        // A cur of 0 or less means the model holds no tower data, so the list is requested and
        // GetTowerListResult sets mData. Otherwise the cached data is drawn on the next Update,
        // and the reset price is requested when no free resets remain.
        if (mModel.mLockDemonTowerData.cur <= 0)
        {
            mModel.DoGetTowerList();
        } //初始化锁妖塔数据
        else
        {
            mData = mModel.mLockDemonTowerData;
            mInvalidMapData = true;
            if (mModel.mLockDemonTowerData.reset_num <= 0)
            {
                mModel.DoPreBuyTower();
            }
        }
    }

    /// <summary>
    /// 更新界面数据
    /// </summary>
    public void CommitData()
    {
        if (mData != null)
        {
            // When cur has no table row, as happens past the top configured floor, the lookup
            // falls back to cur - 1. If neither row exists, nothing is redrawn.
            xmlData = XmlModel.Get<XmlTower>(mData.cur);
            if (xmlData == null)
            {
                xmlData = XmlModel.Get<XmlTower>(mData.cur - 1);

                if (xmlData == null)
                    return;
            }
            // A missing texture or a different name starts a fade-in on the overlay. Otherwise the
            // same texture is loaded again directly.
            if (background.mainTexture == null || xmlData.bg_show != background.mainTexture.name)
            {
                startBackgroundTween();
            }
            else
            {
                background.mainTexture = AssetManager.Load<Texture>(AssetURI.GetTowerPath(xmlData.bg_show));
            }
            curFloor.text = "第" + xmlData.tower_floor + "层";
            condition.text = string.Concat("通关条件：[00ff00]" + xmlData.victory_judge_desc);
            // base_rewards holds entries separated by '|', and each entry is a comma list whose
            // third field is shown. For "a,b,300|c,d,40", silver shows 300 and soul shows 40. With
            // only one entry, the soul label keeps its previous text.
            string[] rewards = xmlData.base_rewards.Split('|');
            floorSilverNum.text = setDifficultyReward(rewards[0]);
            if (rewards.Length > 1)
            {
                floorSoulNum.text = setDifficultyReward(rewards[1]);
            }
            if (xmlData.special == 1)
            {
                specialReward.gameObject.SetActive(true);
                specialRewardLabel.text = "第" + xmlData.tower_floor + "层";
            }
            else
            {
                specialReward.gameObject.SetActive(false);
            }
            // A cover_npc of 0 or less leaves the previous portrait and name in place.
            if (xmlData.cover_npc > 0)
            {
                XmlHero hero = XmlModel.Get<XmlHero>(xmlData.cover_npc);
                harfBodyRender.Data = hero;
                cardName.text = xmlData.tower_name;
            }

            //扫荡状态
            if (mData.status > 0)
            {
                // The timer is stopped before it starts, so repeated CommitData calls during a
                // sweep never register the tick handler twice.
                StopMopUpTimer();
                mopUpTimeLabel.text = "本层倒计时：" + TimeHelper.GetString(mData.left_time);
                StartMopUpTimer();
                mopUpLabel.text = "取消扫荡";
                mopUpTimeLabel.gameObject.SetActive(true);
            }
            else
            {
                mopUpLabel.text = "扫 荡";
                mopUpTimeLabel.gameObject.SetActive(false);
            }
            challengeCount.text = "挑战次数：[ff0000]" + mData.num;
            resetCount.text = "本日剩余重置次数：" + mData.reset_num;

            // With free resets left, the button shows no price. At zero, the cached pre-buy data
            // either sets the price or disables the button.
            if (mData.reset_num > 0)
            {
                resetButtonLabel.transform.localPosition = new Vector3(0f, 0f, 0f);
                vipBuyIcon.gameObject.SetActive(false);
                vipBuyLabel.text = string.Empty;
            }
            else
            {
                GetTowerPreBuyResult();
            }
        }
    }

    void startBackgroundTween()
    {
        // Loads the new floor texture into the overlay and fades it from 0 to 1. The background
        // itself changes only when the fade reports that it has finished.
        backgroundTween.mainTexture = AssetManager.Load<Texture>(AssetURI.GetTowerPath(xmlData.bg_show));
        TweenAlpha tweenAlpha = backgroundTween.gameObject.GetComponent<TweenAlpha>();
        tweenAlpha.from = 0f;
        tweenAlpha.to = 1f;
        tweenAlpha.ResetToBeginning();
        tweenAlpha.enabled = true;
        EventDelegate.Add(tweenAlpha.onFinished, OnBackgroundTweenComplete);
        backgroundTween.gameObject.SetActive(true);
    }

    void OnBackgroundTweenComplete()
    {
        TweenAlpha tweenAlpha = backgroundTween.gameObject.GetComponent<TweenAlpha>();
        // The handler is removed on every completion, so the next startBackgroundTween adds
        // exactly one.
        EventDelegate.Remove(tweenAlpha.onFinished, OnBackgroundTweenComplete);
        background.mainTexture = AssetManager.Load<Texture>(AssetURI.GetTowerPath(xmlData.bg_show));
        backgroundTween.gameObject.SetActive(false);
    }

    /// <summary>
    /// 获取锁妖塔数据成功
    /// </summary>
    private void GetTowerListResult(object data = null)
    {
        // Also called after a win, a sweep step and a reset. It takes the model's data object and
        // schedules a redraw.
        mData = mModel.mLockDemonTowerData;
        mInvalidMapData = true;
    }

    private string setDifficultyReward(string reward)
    {
        if (string.IsNullOrEmpty(reward))
        {
            return string.Empty;
        }
        string[] rewards = reward.Split(',');
        // Returns the third comma field, so "1,2,500" gives "500". A null or empty entry gives an
        // empty label.
        return rewards[2];
    }
    #endregion

    #region 按钮点击
    /// <summary>
    /// 进入战斗
    /// </summary>
    private void OnFight()
    {
        // Refusals are checked in order: a sweep in progress, then a floor whose special_1 is 2,
        // then no challenges left.
        if (mData.status > 0)
        {
            LabelAlert.Show("别太累，还在扫荡锁妖塔呢……");
            return;
        }
        else
        {
            if (xmlData.special_1 == 2)
            {
                Alert.Show("该层暂未开放！");
                return;
            }
        }
        if (mData.num > 0)
        {
            // If cur has no table row, every configured floor is cleared and no battle starts.
            XmlTower xmlTower = XmlModel.Get<XmlTower>(mModel.mLockDemonTowerData.cur);

            if (xmlTower == null)
            {
                LabelAlert.Show("恭喜你，已打通所有层数，新的层数即将开放，敬请期待！");
                return;
            }

            BattleTowerValue battleRequestValue = new BattleTowerValue();
            battleRequestValue.floor = mData.cur;
            BattleModel battleModel = ModelManager.GetModel<BattleModel>();
            // The BattleFinish observer is added for each battle and removed in OnBattleFinish, so
            // each fight gets one result callback.
            battleModel.AddObserver("BattleFinish", OnBattleFinish);
            battleModel.StartBattle(battleRequestValue);
            Logger.Log("挑战锁妖塔：第" + mData.cur + "层");
        }
        else
        {
            #region 挑战次数用尽的情况下购买

            // With no challenges left, the player is offered one at the model's gold price. Only
            // YES sends DoBuyChallengeTower for the current floor.
            Alert.Show("本轮的可挑战次数已用完，是否花费" + mModel.mLockDemonTowerData.gold + "元宝购买一次挑战次数？", string.Empty,
                AlertType.YESNO, null, isBuyChallengeHandler);

            #endregion
        }
    }

    private void isBuyChallengeHandler(uint detail)
    {
        switch (detail)
        {
            case AlertButton.YES:

                mModel.DoBuyChallengeTower(mData.cur);
                Logger.Log("确定购买锁妖塔挑战次数！");
                break;
        }
    }

    void OnBattleFinish(object data)
    {
        BattleModel battleModel = ModelManager.GetModel<BattleModel>();
        battleModel.RemoveObserver("BattleFinish", OnBattleFinish);

        // Any result other than Victory is reported to the model as a failure.
        if (battleModel.Result == BattleResult.Victory)
        {
            mModel.ChallengeTowerSuccess(0);
            Logger.Log("锁妖塔战斗胜利");
        }
        else
        {
            mModel.ChallengeTowerFailed();
            Logger.Log("锁妖塔战斗失败");
        }
    }

    /// <summary>
    /// 重置锁妖塔
    /// </summary>
    private void OnReset()
    {
        AudioManager.GetInstance().PlaySound("normal_button");

        // A sweep blocks resets. With free resets, confirming calls DoResetTower. Without them,
        // the gold purchase window shows the pre-buy data, and YES calls DoBuyTowerReset.
        if (mData.status > 0)
        {
            LabelAlert.Show("扫荡中不能重置！");
            return;
        }
        else
        {
            if (mData.reset_num <= 0)
            {
                GoldBuyWin.Show(mModel.mTowerPreBuyData, AlertType.YESNO, null, onCloseGoldBuyWinHandler);
            }
            else
            {
                Alert.Show("可将爬塔层数重置为1层，是否重置？", string.Empty, AlertType.YESNO, null, OnResetHandler);
                Logger.Log("重置锁妖塔");
            }
        }
    }

    private void OnResetHandler(uint detail)
    {
        switch (detail)
        {
            case AlertButton.YES:
                mModel.DoResetTower();
                Logger.Log("确定重置锁妖塔！");
                break;
        }
    }

    private void OnMopUp()
    {
        AudioManager.GetInstance().PlaySound("normal_button");

        // The same button stops a running sweep or starts a new one. Starting is refused when cur
        // already equals max, because the sweep runs up to max.
        if (mData.status > 0)
        {
            mModel.DoStopWipeTower(mData.cur);
        }
        else
        {
            if (mData.cur == mData.max)
            {
                Alert.Show("当前在可扫荡的最高层，需重置到第一层后再进行扫荡！", string.Empty, AlertType.YES, null);
                return;
            }
            Alert.Show("扫荡至" + mData.max + "层时自动结束，是否开始扫荡？", string.Empty, AlertType.YESNO, null,
                ConfirmMopUp);
        }
    }

    private void ConfirmMopUp(uint detail)
    {
        if (detail == AlertButton.YES)
        {
            LabelAlert.Show("从第" + mData.cur + "层开始扫荡！");
            // The starting floor is stored on the model before the request is sent.
            mModel.curMopUp = mData.cur;
            mModel.DoWipeOutTower(mData.cur);
        }
    }

    private void onRanking()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        // The rank panel is built once, parented to this screen and kept. It must exist before
        // DoRankList, because OnRankListResult reads it.
        if (rankListGO == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("RankController", "Dungeon");
            rankListGO = Instantiate(prefab) as GameObject;
            rankListGO.transform.parent = this.transform;
            rankListGO.transform.localScale = Vector3.one;
            // Moved down by half the real height; a RealHeight of 1136 gives y = -568.
            rankListGO.transform.localPosition = new Vector3(0, -(Config.RealHeight) / 2, 0);
        }
        mModel.DoRankList();
    }

    private void OnRankListResult(object data)
    {
        // The notification carries the rank type as a boxed int. It is stored on the self rank
        // info before the panel receives it.
        mModel.mSelfRankInfo.type = (int)data;
        RankController rankCtrl = rankListGO.GetComponent<RankController>();
        rankCtrl.Data = mModel.mSelfRankInfo;
    }


    private void onClose()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        ModuleManager.Show("Activity");
    }

    private void OnLookCurFloorSpecialReward()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        if (curFloorSpecialRewardGO == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("TowerSpecialReward", "LockDemonTower");
            curFloorSpecialRewardGO = Instantiate(prefab) as GameObject;
            curFloorSpecialRewardGO.transform.parent = this.transform;
            curFloorSpecialRewardGO.transform.localScale = Vector3.one;
        }
        else
        {
            curFloorSpecialRewardGO.SetActive(true);
        }
        // xmlData is reloaded for the current floor with the same cur - 1 fallback that CommitData
        // uses. If neither row exists, the panel opens without new data.
        xmlData = XmlModel.Get<XmlTower>(mData.cur);

        if (xmlData == null)
        {
            xmlData = XmlModel.Get<XmlTower>(mData.cur - 1);

            if (xmlData == null)
                return;
        }
        TowerSpecialReward towerSpecialReward = curFloorSpecialRewardGO.GetComponent<TowerSpecialReward>();
        towerSpecialReward.Data = mModel.GetCurFloorSpecialRewardByFloor(xmlData.tower_floor);
        Logger.Log("查看当前塔层的特殊奖励");
    }

    private void OnRewardPreview()
    {
        AudioManager.GetInstance().PlaySound("normal_button");

        if (rewardPreviewGO == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("TowerAllSpecialReward", "LockDemonTower");
            rewardPreviewGO = Instantiate(prefab) as GameObject;
            rewardPreviewGO.transform.parent = this.transform;
            rewardPreviewGO.transform.localScale = Vector3.one;
        }
        TowerAllSpecialReward towerAllSpecialReward = rewardPreviewGO.GetComponent<TowerAllSpecialReward>();
        towerAllSpecialReward.Data = mModel.GetAllSpecialReward();
        // Lets the preview panel close through OnDestroyRewardPreview, which destroys it and
        // clears the reference, so the next click builds it again.
        towerAllSpecialReward.eventHandler = OnDestroyRewardPreview;
        Logger.Log("查看当前塔层的特殊奖励");
    }

    #endregion

    #region 战斗成功之后 战场布局发生变化

    /// <summary>
    /// 战斗成功后播放进入下一层的动画
    /// </summary>
    private void FightTowerSuccessResult(object data)
    {
        FightSuccessAnimation();
    }

    /// <summary>
    /// First step of the floor-change chain, shared by a won fight and a sweep result: death
    /// effect, portrait fade-out, two plays of the tower animation, then portrait fade-in.
    /// </summary>
    private void FightSuccessAnimation()
    {
        XmlTower xmlTower = XmlModel.Get<XmlTower>(mModel.mLockDemonTowerData.cur);

        // Looked up with the model's cur. If no row exists, only a message is shown and no
        // animation plays.
        if (xmlTower == null)
        {
            LabelAlert.Show("恭喜你，已打通所有层数，新的层数即将开放，敬请期待！");
            return;
        }
        Logger.Log("当前层挑战成功，进入下一层！开始播放特效：");

        if (fightButton != null)
        {
            // The fight click is removed for the whole chain, and CardDisplayAnimation adds it
            // back at the end.
            EventDelegate.Remove(fightButton.onClick, OnFight);
        }
        GameObject prefab = AssetManager.LoadAtModule("TowerDeadEffect", "LockDemonTower");
        GameObject deadEffect = Instantiate(prefab) as GameObject;
        deadEffect.transform.parent = towerTi.transform;
        deadEffect.transform.localScale = Vector3.one;
        // Placed at half the portrait's height plus 25; a portrait at y = -300 gives y = -125.
        deadEffect.transform.localPosition = new Vector3(0f, (harfBodyRender.transform.localPosition.y) / 2 + 25f, 0f);
        UIAnimation deadAnimation = deadEffect.GetComponent<UIAnimation>();
        // After the sprite list is rebuilt, an event at index 3 of the effect starts the portrait
        // fade, rather than the effect's end.
        deadAnimation.RebuildSpriteList();
        //播放死亡动画
        deadAnimation.AddEvent(3, OnCardDeadCallback);
        deadAnimation.ResetToBeginning();
        deadAnimation.Play();
    }

    private void OnCardDeadCallback()
    {
        if (harfBodyRenderAlpha == null)
            harfBodyRenderAlpha = harfBodyRender.gameObject.GetComponent<TweenAlpha>();
        harfBodyRenderAlpha.from = 1f;
        harfBodyRenderAlpha.to = 0f;
        harfBodyRenderAlpha.ResetToBeginning();
        harfBodyRenderAlpha.enabled = true;
        // OnFightSuccess runs once the portrait has faded to 0.
        EventDelegate.Add(harfBodyRenderAlpha.onFinished, OnFightSuccess);
    }

    private void OnFightSuccess()
    {
        // Refreshes mData and schedules a redraw before the climb plays, so the labels update
        // during the animation.
        GetTowerListResult();
        ClimbStairsAnimation();
    }

    private void ClimbStairsAnimation()
    {
        harfBodyRender.gameObject.SetActive(false);
        // Each play ends in CardDisplayAnimation, which replays it until tiPlayCount reaches 2.
        towerTi.onFinished = CardDisplayAnimation;
        towerTi.ResetToBeginning();
        tiPlayCount++;
    }

    private void CardDisplayAnimation()
    {
        if (tiPlayCount < 2)
        {
            ClimbStairsAnimation();
            return;
        }
        tiPlayCount = 0;
        harfBodyRender.gameObject.SetActive(true);
        if (harfBodyRenderAlpha == null)
            harfBodyRenderAlpha = harfBodyRender.gameObject.GetComponent<TweenAlpha>();

        // OnFightSuccess is detached before the fade-in, so the end of the fade does not start the
        // chain again.
        EventDelegate.Remove(harfBodyRenderAlpha.onFinished, OnFightSuccess);
        harfBodyRenderAlpha.from = 0f;
        harfBodyRenderAlpha.to = 1f;
        harfBodyRenderAlpha.ResetToBeginning();
        harfBodyRenderAlpha.enabled = true;
        if (fightButton != null)
        {
            EventDelegate.Add(fightButton.onClick, OnFight);
        }
    }
    #endregion

    void OnDestroyRewardPreview()
    {
        if (rewardPreviewGO != null)
        {
            Destroy(rewardPreviewGO);
        }
        rewardPreviewGO = null;
    }

    #region 扫荡与停止扫荡

    /// <summary>
    /// 开始扫荡计时
    /// </summary>
    public void StartMopUpTimer()
    {
        // Each tick calls StartMopUpTimerHandler, which lowers left_time by one per call and
        // removes itself at zero.
        UpdateManager.GetInstance().AddTimerHandler(StartMopUpTimerHandler, 1f, -1);
    }

    private void StartMopUpTimerHandler()
    {
        if (mData.left_time > 0)
        {
            // mData is the model's data object itself, so this countdown changes the model's
            // left_time too.
            mData.left_time--;
            mopUpTimeLabel.text = "本层倒计时：" + TimeHelper.GetString(mData.left_time);
        }
        else
        {
            StopMopUpTimer();
        }
    }

    private void WipeOutTowerResult(object data)
    {
        Logger.Log("扫荡第" + mData.cur + "层成功！");
        // A sweep result plays the same floor-change chain as a won fight.
        FightSuccessAnimation();
    }

    public void StopMopUpTimer()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(StartMopUpTimerHandler);
        // mData is still null if no data ever arrived, and in that case the label is left
        // unchanged.
        if (mData != null)
            mopUpTimeLabel.text = "本层倒计时：" + TimeHelper.GetString(mData.left_time);
    }
    #endregion

    #region 重置次数弹窗

    private void GetTowerPreBuyResult(object data = null)
    {
        if (mModel.mTowerPreBuyData != null)
        {
            // A gold price above 0 shows the icon and price and moves the button text 45 to the
            // left. Otherwise the icon is hidden and reset is disabled.
            if (mModel.mTowerPreBuyData.gold > 0)
            {
                vipBuyIcon.gameObject.SetActive(true);
                vipBuyIcon.transform.localPosition = new Vector3(9f, 0f, 0f);
                vipBuyLabel.text = mModel.mTowerPreBuyData.gold.ToString();
                resetButtonLabel.transform.localPosition = new Vector3(-45f, 0f, 0f);
                resetButton.isEnabled = true;
            }
            else
            {
                vipBuyIcon.gameObject.SetActive(false);
                resetButtonLabel.transform.localPosition = new Vector3(0f, 0f, 0f);
                resetButton.isEnabled = false;
            }
        }
    }

    private void onCloseGoldBuyWinHandler(uint detail)
    {
        switch (detail)
        {
            case AlertButton.YES:

                mModel.DoBuyTowerReset();
                Logger.Log("确定重置锁妖塔！");
                break;
        }
    }

    private void ResetTowerResult(object data)
    {
        Logger.Log("重置锁妖塔完成！");
        // A reset reuses the climb part of the chain without the death effect. It requests the
        // purchase price again when no free resets remain.
        harfBodyRender.gameObject.SetActive(false);
        GetTowerListResult();
        ClimbStairsAnimation();
        if (mData.reset_num <= 0)
        {
            mModel.DoPreBuyTower();
        }
    }

    #endregion
}
