/*
 * Drives the dungeon screen. Start subscribes to the model's notifications, wires the lists, map,
 * difficulty panels, reward grids and buttons, then asks for the general dungeons and opens the
 * model's TabType tab. Clicks send Do* requests to DungeonModel. Replies come back as
 * notifications, and their handlers read the model's fields (the dungeon lists, mCurDungeonVO,
 * mMopUpReward and others) and redraw. mTab, mNodeId and mBoxIndex carry the context from a click
 * to its reply. Map handlers redraw only while the map is visible.
 */
using UnityEngine;

/// <summary>
/// The root of the "Dungeon" module (副本). Three tabs share one list of UIDungeonsItemRenderer
/// rows: the general dungeons (TabType 0), the activity dungeons with their coin table (1) and the
/// elite dungeons with the attempts left (2). An open general dungeon shows its map: a button per
/// revealed node, the node's three DungeonNodeDifficulty panels, the star boxes and the back
/// button. The collect-star rewards, the sweep's and the lucky rewards (reward grids) and the
/// ranking (RankController) show over it.
/// </summary>
public class DungeonController : Controller
{
    /// <summary>
    /// These are the tab ids; ShowTab also receives mModel.TabType, so both are read on the same
    /// scale.
    /// </summary>
    private const int GENERAL = 0;
    private const int ACTIVITY = 1;
    private const int ELITE = 2;

    /// <summary>
    /// The ftype of an activity dungeon's purchase; elite attempts are ftype 1.
    /// </summary>
    private const int ACTIVITY_BUY = 2;

    #region property

    private DungeonModel mModel;
    private UIListContent mListContent;
    private UIListContent mCoinList;
    private UILabel mEliteCount;
    private GameObject mCollectStar;
    private UILabel mCollectStarNum;
    private GameObject mMap;
    private Transform mNodes;
    private Transform mBoxes;
    private DungeonNodeDifficulty[] mDifficulties;
    private ItemListSprite mMopUpReward;
    private ItemListSprite mExtraReward;
    private RankController mRank;
    /// <summary>
    /// This is the tab shown last. Result handlers check it, so a late reply for another tab does
    /// not replace the rows.
    /// </summary>
    private int mTab;
    /// <summary>
    /// This is the npc_id of the selected map node, sent with fight, sweep and reset requests. A
    /// value of 0 means no node yet, and ShowMap then takes the first revealed one.
    /// </summary>
    private int mNodeId;
    /// <summary>
    /// This is the index of the box clicked last. It is kept until GetDungeonStarReward arrives,
    /// because OnStarReward has no other way to know which box was claimed.
    /// </summary>
    private int mBoxIndex;

    #endregion

    #region main

    protected override void Start()
    {
        mModel = ModelManager.GetModel<DungeonModel>();
        // Every observer added here has a matching RemoveObserver in OnDestroy, so a new one needs
        // both. Three replies share OnNodeChanged because each only needs the open map redrawn.
        mModel.AddObserver("GeneralDungeonResult", OnGeneralDungeon);
        mModel.AddObserver("QuickBattleRewardResult", OnMopUpReward);
        mModel.AddObserver("DungeonTopupCleanResult", OnNodeChanged);
        mModel.AddObserver("DungeonGoldBuyFightResult", OnGoldBuyFight);
        mModel.AddObserver("DungeonGoldBuyFightSuuccess", OnNodeChanged);
        mModel.AddObserver("DungeonFightExtraResult", OnExtraReward);
        mModel.AddObserver("GetDungeonStarReward", OnStarReward);
        mModel.AddObserver("GeneralDungeonGetBoxRewardSuccess", OnNodeChanged);
        mModel.AddObserver("GetCollectStarSuccess", OnCollectStar);
        mModel.AddObserver("EliteDungeonResult", OnEliteDungeon);
        mModel.AddObserver("EliteDungeonFightSuccess", OnEliteDungeon);
        mModel.AddObserver("ActivityDungeonResult", OnActivityDungeon);
        mModel.AddObserver("GetFubenPreBuy", OnFubenPreBuy);
        mModel.AddObserver("DungeonRankListResult", OnRankList);

        mListContent = GetList("ScrollView/ListContent", "DungeonsItemRenderer", OnClickDungeon);
        mCoinList = GetList("CoinList", "DungeonFarmValueItemRenderer", null);
        // The coin table is bound once here; after this, ShowTab only shows or hides it.
        mCoinList.DataProvider = mModel.mDungeonCoinsList;
        mEliteCount = UnityHelper.GetLabel(transform, "EliteCount");
        mCollectStar = UnityHelper.GetObject(transform, "CollectStar");
        mCollectStarNum = UnityHelper.GetLabel(mCollectStar, "Label");
        EventDelegate.Add(UnityHelper.GetButton(mCollectStar, "RewardBtn").onClick, OnCollectStarReward);
        EventDelegate.Add(UnityHelper.GetButton(mCollectStar, "GoldRewardBtn").onClick, OnCollectStarGoldReward);
        mCollectStar.SetActive(false);

        mMap = UnityHelper.GetObject(transform, "Map");
        mNodes = UnityHelper.Get<Transform>(mMap, "Nodes");
        mBoxes = UnityHelper.Get<Transform>(mMap, "Boxes");
        // Panel i holds difficulty i + 1. OnDifficulty relies on this when it reads
        // mDifficulties[difficulty - 1].
        mDifficulties = new DungeonNodeDifficulty[3];
        for (int i = 0; i < mDifficulties.Length; i++)
        {
            mDifficulties[i] = UnityHelper.Get<DungeonNodeDifficulty>(mMap, "Difficulty" + (i + 1));
            mDifficulties[i].eventHandler = OnDifficulty;
            mDifficulties[i].gameObject.SetActive(false);
        }
        EventDelegate.Add(UnityHelper.GetButton(mMap, "BackBtn").onClick, OnClickBack);
        mMap.SetActive(false);

        mMopUpReward = RewardGrid("MopUpReward", "扫荡奖励");
        mExtraReward = RewardGrid("ExtraReward", "额外奖励");

        EventDelegate.Add(UnityHelper.GetButton(transform, "Tabs/General").onClick, OnClickGeneral);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Tabs/Activity").onClick, OnClickActivity);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Tabs/Elite").onClick, OnClickElite);
        EventDelegate.Add(UnityHelper.GetButton(transform, "RankBtn").onClick, OnClickRank);
        EventDelegate.Add(UnityHelper.GetButton(transform, "CloseBtn").onClick, OnClickClose);

        // The general list is requested before the first tab opens. For the general tab, ShowTab
        // binds the list the model already holds, and OnGeneralDungeon rebinds it when the reply
        // arrives.
        mModel.DoInitializeGeneralDungeon();
        ShowTab(mModel.TabType);
    }

    protected override void OnDestroy()
    {
        // mModel is null only if Start never ran, and in that case no observers were added.
        if (mModel != null)
        {
            mModel.RemoveObserver("GeneralDungeonResult", OnGeneralDungeon);
            mModel.RemoveObserver("QuickBattleRewardResult", OnMopUpReward);
            mModel.RemoveObserver("DungeonTopupCleanResult", OnNodeChanged);
            mModel.RemoveObserver("DungeonGoldBuyFightResult", OnGoldBuyFight);
            mModel.RemoveObserver("DungeonGoldBuyFightSuuccess", OnNodeChanged);
            mModel.RemoveObserver("DungeonFightExtraResult", OnExtraReward);
            mModel.RemoveObserver("GetDungeonStarReward", OnStarReward);
            mModel.RemoveObserver("GeneralDungeonGetBoxRewardSuccess", OnNodeChanged);
            mModel.RemoveObserver("GetCollectStarSuccess", OnCollectStar);
            mModel.RemoveObserver("EliteDungeonResult", OnEliteDungeon);
            mModel.RemoveObserver("EliteDungeonFightSuccess", OnEliteDungeon);
            mModel.RemoveObserver("ActivityDungeonResult", OnActivityDungeon);
            mModel.RemoveObserver("GetFubenPreBuy", OnFubenPreBuy);
            mModel.RemoveObserver("DungeonRankListResult", OnRankList);
        }
        base.OnDestroy();
    }

    /// <summary>
    /// A reward grid over the screen; a click on it hides it.
    /// </summary>
    private ItemListSprite RewardGrid(string name, string title)
    {
        ItemListSprite grid = UnityHelper.Get<ItemListSprite>(transform, name);
        grid.title = title;
        // One handler serves both grids, because it hides whichever GameObject it is given.
        UIEventListener.Get(grid.gameObject).onClick = OnClickRewardGrid;
        grid.gameObject.SetActive(false);
        return grid;
    }

    private void OnClickRewardGrid(GameObject go)
    {
        go.SetActive(false);
    }

    private void OnClickClose()
    {
        ModuleManager.Show("Main");
    }

    #endregion

    #region tabs and lists

    private void OnClickGeneral()
    {
        ShowTab(GENERAL);
    }

    private void OnClickActivity()
    {
        ShowTab(ACTIVITY);
    }

    private void OnClickElite()
    {
        ShowTab(ELITE);
    }

    private void ShowTab(int tab)
    {
        mTab = tab;
        // Any tab change closes the map first, including the back button's return to the general
        // tab.
        mMap.SetActive(false);
        mCoinList.gameObject.SetActive(tab == ACTIVITY);
        mEliteCount.gameObject.SetActive(tab == ELITE);
        // The general tab shows the collect-star panel only when the current dungeon holds 13
        // stars or more; with 12, it stays hidden.
        mCollectStar.SetActive(tab == GENERAL && mModel.mCurDungeonAllStar >= 13);
        // The rows are cleared first, so the previous tab's rows do not linger while the activity
        // or elite reply is pending. OnActivityDungeon or OnEliteDungeon fills them in later.
        mListContent.DataProvider = null;
        if (tab == ACTIVITY)
        {
            mModel.DoGetActivityFuben();
        }
        else if (tab == ELITE)
        {
            mModel.DoInitializeEliteDungeon();
        }
        else
        {
            mListContent.DataProvider = mModel.mGeneralDungeonList;
        }
    }

    private void OnGeneralDungeon(object data)
    {
        // If another tab is showing, the rows are left alone, but an open map still redraws from
        // the new data.
        if (mTab == GENERAL)
        {
            mListContent.DataProvider = mModel.mGeneralDungeonList;
        }
        if (mMap.activeSelf)
        {
            ShowMap();
        }
    }

    private void OnEliteDungeon(object data)
    {
        if (mTab == ELITE)
        {
            mListContent.DataProvider = mModel.mEliteDungeonList;
            if (mModel.mEliteCount != null)
            {
                // The label shows element 1 minus element 0. For {2, 5} it shows 3, and
                // OnClickDungeon fights only while element 0 is below element 1.
                mEliteCount.text = "今日剩余次数：" + (mModel.mEliteCount[1] - mModel.mEliteCount[0]);
            }
        }
    }

    private void OnActivityDungeon(object data)
    {
        if (mTab == ACTIVITY)
        {
            mListContent.DataProvider = mModel.mActivityDungeonList;
        }
    }

    /// <summary>
    /// A row: an open general dungeon shows its map; an elite one is fought while attempts are left,
    /// else an attempt is offered for gold; an activity one is fought, or its attempt bought.
    /// </summary>
    private void OnClickDungeon(string type, object data)
    {
        switch (type)
        {
            case "GeneralDungeon":
                FubenDungeonListVO dungeon = (FubenDungeonListVO)data;
                // The click does nothing unless is_open is 1 and the user's level reaches the
                // dungeon's level_limit1.
                if (dungeon.is_open == 1 && GlobalModel.GetUser().level >= XmlModel.Get<XmlDungeon>(dungeon.dungeon_id).level_limit1)
                {
                    mModel.EnterDungeonMap(dungeon);
                    // The reset lets ShowMap pick the new dungeon's first revealed node instead of
                    // keeping a node id from the previous map.
                    mNodeId = 0;
                    ShowMap();
                }
                break;
            case "EliteDungeon":
                FubenEliteListVO elite = (FubenEliteListVO)data;
                if (elite.is_open == 1)
                {
                    // The elite dungeon goes to the model before either branch, so both the fight
                    // path and the purchase path follow the same call.
                    mModel.EnterDungeonEliteFight(elite);
                    if (mModel.mEliteCount[0] < mModel.mEliteCount[1])
                    {
                        mModel.DoChallengeEliteNpc(elite.elite_id);
                    }
                    else
                    {
                        // With no attempts left, the purchase offer is requested; its reply
                        // reaches OnFubenPreBuy, which opens the gold dialog.
                        mModel.DoPreBuyFuben(1);
                    }
                }
                break;
            case "ActivityDungeon":
                mModel.DoChallengeActivityNpc(((FubenActivityListVO)data).dungeon_id);
                break;
            case "ActivityPreBuyType":
                // For this event the row passes the dungeon id itself as data. It is stored in the
                // model before the pre-buy request goes out.
                mModel.mCurBuyActivityDungeonId = (int)data;
                mModel.DoPreBuyFuben(ACTIVITY_BUY);
                break;
        }
    }

    private void OnFubenPreBuy(object data)
    {
        // Elite and activity purchases share this dialog. OnBuyFuben sends back the type held in
        // the stored pre-buy data, so one path serves both.
        GoldBuyWin.Show(mModel.mFubenPreBuyData, AlertType.YESNO, null, OnBuyFuben);
    }

    private void OnBuyFuben(uint detail)
    {
        if (detail == AlertButton.YES)
        {
            mModel.DoBuyFuben(mModel.mFubenPreBuyData.type);
        }
    }

    #endregion

    #region map

    private void OnClickBack()
    {
        // Back returns to the general tab; ShowTab hides the map and rebinds the general rows.
        ShowTab(GENERAL);
    }

    /// <summary>
    /// The current dungeon's map: its revealed nodes, the chosen node's difficulties (the first
    /// node at first) and its star boxes, claimable when 1.
    /// </summary>
    private void ShowMap()
    {
        FubenDungeonListVO dungeon = mModel.mCurDungeonVO;
        mMap.SetActive(true);
        // While the map is open, the rows and the collect-star panel stay hidden.
        mCollectStar.SetActive(false);
        mListContent.DataProvider = null;
        // All node buttons are hidden first, then only nodes with show equal to 1 come back.
        foreach (Transform node in mNodes)
        {
            node.gameObject.SetActive(false);
        }
        foreach (DungeonNpcArmyInfoVO node in dungeon.npc_info)
        {
            if (node.show == 1)
            {
                UIButton button = UnityHelper.GetButton(mNodes, "Node" + node.npc_id);
                button.gameObject.SetActive(true);
                EventDelegate.Add(button.onClick, OnClickNode);
                // When no node is chosen, the first revealed node in npc_info order becomes the
                // selected one.
                if (mNodeId == 0)
                {
                    mNodeId = node.npc_id;
                }
            }
        }
        foreach (Transform box in mBoxes)
        {
            box.gameObject.SetActive(false);
        }
        // Each comma-separated entry of star_level gets box i with that entry as its label. For
        // example, "5,10,15" shows Box0 to Box2. dungeon.change needs at least as many entries as
        // there are boxes.
        string[] levels = XmlModel.Get<XmlDungeon>(dungeon.dungeon_id).star_level.Split(',');
        for (int i = 0; i < levels.Length; i++)
        {
            UIButton box = UnityHelper.GetButton(mBoxes, "Box" + i);
            box.gameObject.SetActive(true);
            UnityHelper.GetLabel(box, "Label").text = levels[i];
            box.isEnabled = dungeon.change[i] == 1;
            EventDelegate.Add(box.onClick, OnClickBox);
        }
        ShowNode();
    }

    private void OnClickNode()
    {
        // The node id comes from the button name, so "Node12" gives 12. Node buttons must be named
        // NodeN with N an npc_id.
        mNodeId = int.Parse(UIButton.current.name.Substring("Node".Length));
        ShowNode();
    }

    /// <summary>
    /// The node's difficulties: each opens once the one below it is cleared (degree), has the
    /// node's fights left, and is beaten at or below the node's degree.
    /// </summary>
    private void ShowNode()
    {
        // If no revealed node matches mNodeId (it is still 0 when nothing is revealed), all three
        // panels hide.
        DungeonNpcArmyInfoVO node = GetNode();
        if (node == null)
        {
            foreach (DungeonNodeDifficulty panel in mDifficulties)
            {
                panel.gameObject.SetActive(false);
            }
            return;
        }
        XmlStronghold row = XmlModel.Get<XmlStronghold>(mNodeId);
        for (int i = 0; i < mDifficulties.Length; i++)
        {
            NodeDifficultyData data = new NodeDifficultyData();
            data.difficultyId = i + 1;
            // This is the table's fight_times minus the node's fights used; 3 allowed with 1 used
            // gives 2.
            data.fightCount = row.fight_times - node.fight;
            // With degree 1, difficulty 1 is beaten and open, difficulty 2 is open but not beaten,
            // and difficulty 3 stays closed.
            data.isBeat = node.degree >= i + 1;
            data.isOpen = node.degree >= i;
            data.isDisplay = true;
            // The soul, silver and star_desc arrays are indexed 0 to 2, so each row needs three
            // entries.
            data.soulNum = row.soul[i];
            data.silverNum = row.silver[i];
            data.getStarDesc = row.star_desc[i];
            mDifficulties[i].Data = data;
            // StopMopUpTimer drops the panel's countdown and draws it again, so one countdown runs.
            mDifficulties[i].StopMopUpTimer();
        }
    }

    private DungeonNpcArmyInfoVO GetNode()
    {
        foreach (DungeonNpcArmyInfoVO node in mModel.mCurDungeonVO.npc_info)
        {
            if (node.npc_id == mNodeId)
            {
                return node;
            }
        }
        return null;
    }

    private void OnNodeChanged(object data)
    {
        if (mMap.activeSelf)
        {
            ShowMap();
        }
    }

    /// <summary>
    /// Fight: with no fight left (强攻) the node's attempts are offered for gold. Sweep: the model
    /// sweeps up to ten fights.
    /// </summary>
    private void OnDifficulty(string type, object data)
    {
        // The panel sends its difficulty id, 1 to 3, so difficulty - 1 indexes its panel.
        int difficulty = (int)data;
        if (type == "Common_Fight")
        {
            // The fight count is the one ShowNode last put in the panel's data, not a fresh value
            // from the model.
            if (mDifficulties[difficulty - 1].Data.fightCount > 0)
            {
                mModel.DoChallengeNpc(difficulty, mNodeId);
            }
            else
            {
                mModel.DoDungeonGetChallengeProc();
            }
        }
        else if (type == "MopUp")
        {
            mModel.DoQuickBattle(difficulty, mNodeId);
        }
    }

    private void OnGoldBuyFight(object data)
    {
        DungeonGoldBuyFightData buy = (DungeonGoldBuyFightData)data;
        // The text shows the gold cost and the resets already used today out of the daily number.
        Alert.Show("是否花费" + buy.gold + "元宝重置挑战次数？\n今日已重置" + buy.proc_count + "/" + buy.num + "次", string.Empty,
            AlertType.YESNO, null, OnGoldBuyFightHandler);
    }

    private void OnGoldBuyFightHandler(uint detail)
    {
        if (detail == AlertButton.YES)
        {
            // The reset targets the current dungeon and the node selected on the map.
            mModel.DoDungeonBuyChallengeProc(mModel.mCurDungeonVO.dungeon_id, mNodeId);
        }
    }

    private void OnClickBox()
    {
        // The index comes from the name ("Box2" gives 2) and indexes star_level again. With
        // "5,10,15" the request carries 15.
        mBoxIndex = int.Parse(UIButton.current.name.Substring("Box".Length));
        string[] levels = XmlModel.Get<XmlDungeon>(mModel.mCurDungeonVO.dungeon_id).star_level.Split(',');
        mModel.DoGetStarReward(int.Parse(levels[mBoxIndex]));
    }

    private void OnStarReward(object data)
    {
        // The reply's data is ignored; the box is the one OnClickBox saved.
        mModel.UpdateBoxRewardData(mBoxIndex, "GetBoxReward");
    }

    #endregion

    #region rewards

    /// <summary>
    /// The sweep's rewards: the silver, soul and experience (resource 9) and the spoils.
    /// </summary>
    private void OnMopUpReward(object data)
    {
        FubenMopUpRewardData reward = mModel.mMopUpReward;
        // Three resource entries come first, then the spoils, so two spoils make an array of five.
        ItemValue[] items = new ItemValue[3 + reward.itemList.Count];
        items[0] = Resource(99901, reward.silverNum);
        items[1] = Resource(99903, reward.soulNum);
        items[2] = Resource(99911, reward.expNum);
        for (int i = 0; i < reward.itemList.Count; i++)
        {
            // Each itemList entry is cast directly, so each must be an ItemValue.
            items[3 + i] = (ItemValue)reward.itemList[i];
        }
        mMopUpReward.gameObject.SetActive(true);
        mMopUpReward.Data = items;
        // The map is redrawn from the model after the sweep, so the panels show the node's current
        // state.
        ShowMap();
    }

    private static ItemValue Resource(int id, int count)
    {
        ItemValue item = new ItemValue();
        item.type = 9;
        item.id = id;
        item.count = count;
        return item;
    }

    private void OnExtraReward(object data)
    {
        mExtraReward.gameObject.SetActive(true);
        mExtraReward.Data = mModel.mExtraReward;
    }

    private void OnCollectStar(object data)
    {
        mCollectStarNum.text = mModel.mCollectStarData.hasNum.ToString();
        // The panel shows only on the general tab with the map closed, the same rule ShowTab and
        // ShowMap keep.
        mCollectStar.SetActive(mTab == GENERAL && !mMap.activeSelf);
    }

    private void OnCollectStarReward()
    {
        // Both star buttons send the same starId; they differ only in the last argument, 0 here
        // and 1 for the gold button.
        mModel.DoDungeonCollectStarReward(mModel.mCollectStarData.starId, 0);
    }

    private void OnCollectStarGoldReward()
    {
        mModel.DoDungeonCollectStarReward(mModel.mCollectStarData.starId, 1);
    }

    #endregion

    #region ranking

    private void OnClickRank()
    {
        // The view is kept in mRank so OnRankList can fill it when the list arrives.
        mRank = Open(mRank, "RankController");
        mModel.DoRankList();
    }

    private void OnRankList(object data)
    {
        // The ranking view receives the model's mSelfRankInfo as its data.
        mRank.Data = mModel.mSelfRankInfo;
    }

    #endregion
}
