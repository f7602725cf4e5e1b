/*
 * Drives the arena screen, whose three tabs (challenge, exchange and ranking) share one scrolling
 * list. A tab change sends the matching ArenaModel request and swaps the list's item renderer. The
 * model's notifications then show the matching info panel, fill the list and refresh the user
 * labels. A one-second timer, started by the challenge-list reply, counts down either the cooldown
 * held in ArenaModel.ctime or the time left until 22:00; OnDestroy removes it together with the
 * observers.
 */
using System;
using UnityEngine;

public class ArenaController : MonoBehaviour
{
    public UIPanel arenaInfo;
    public UIPanel rankInfo;
    public UIPanel exchangeInfo;
    public UIPanel panel;

    public UIToggle tabArena;
    public UIToggle tabExchange;
    public UIToggle tabRank;
    public UILabel curRankNum;
	public UILabel nextLabel;
    public UIButton timeBtn;
    public UILabel getRewardTime;
    public UIButton closeBtn;

    public UILabel reputationNum;
    public UILabel enduranceNum;
    public UILabel silverNum;
    public UILabel goldNum;

    public UILabel rankRankNum;

    public UILabel exchangeReputationNum;
    public UILabel exchangeBadgeNum;

    private ArenaModel mModel;
    private GlobalModel mGlobalModel;
    private UIListContent mListContent;
    /// <summary>
    /// Tab whose list was last requested. OnTab compares against it so that an event for the tab
    /// already shown sends nothing.
    /// </summary>
    private UIToggle mSelectTab;
    /// <summary>
    /// Local clock advanced one second per timer tick, seeded once from DateTime.Now in Start.
    /// </summary>
    private DateTime mNowTime;
    /// <summary>
    /// Next 22:00 payout time, shown as a countdown when no cooldown is left.
    /// </summary>
    private DateTime mToTime;
    /// <summary>
    /// Rows of the last exchange-list reply; OnExchangeGoodsResult edits these items in place.
    /// </summary>
    private ListCollection mListCollection;
    /// <summary>
    /// Quantity window for multi-item exchanges, created on first use and reused after.
    /// </summary>
    private ArenaChangeWindowController mArenaChangeController;

    private void Start()
    {
        // Created before any reply so that OnExchangeList can clear it even on the first exchange
        // list.
        mListCollection = new ListCollection();
        InitializeData();
        mListContent = panel.GetComponentInChildren<UIListContent>();
        mListContent.eventHandler = OnTriggerEvent;
        mModel = ModelManager.GetModel<ArenaModel>();
        mModel.AddObserver("Get_challenge_list_succ", OnChallengeList);
        mModel.AddObserver("Get_rank_list_succ", OnRankList);
        mModel.AddObserver("Get_exchange_list_succ", OnExchangeList);
        mModel.AddObserver("Update_area_user", OnUpdateUser);
        mModel.AddObserver("ExchangeGoodsResult", OnExchangeGoodsResult);

		nextLabel.text = "[FFFF00]挑战方可获得20%暴击伤害加成[-]";

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateUserAfter", OnUpdateUser);

        EventDelegate.Add(closeBtn.onClick, OnClose);
        EventDelegate.Add(tabArena.onChange, OnTab);
        EventDelegate.Add(tabExchange.onChange, OnTab);
        EventDelegate.Add(tabRank.onChange, OnTab);
        EventDelegate.Add(timeBtn.onClick, OnTimeClick);
        mNowTime = DateTime.Now;

        // At 22:00 or later the next payout is tomorrow's. At 23:15 the target is 22:00 the next
        // day; at 09:00 it is 22:00 today.
        if (mNowTime.Hour >= 22)
        {
            mToTime = mNowTime.Date.AddDays(1).AddHours(22);
        }
        else
        {
            mToTime = new DateTime(mNowTime.Year, mNowTime.Month, mNowTime.Day, 22, 00, 00);
        }
        // Runs after the toggle handlers are added, so setting a toggle here reaches OnTab and
        // sends the first list request.
        StartOpenType();
    }

    private void OnExchangeGoodsResult(object data)
    {
        ASObject obj = (ASObject)data;
        int exid = (int)obj["exid"];
        int num = (int)obj["num"];
        // Lowers the remaining count of the exchanged item, never below zero (extime 3 and num 5
        // gives 0), and redraws that row at once.
        foreach (ArenaExchangeListValue item in mListCollection)
        {
            if (item.exid == exid)
            {
                item.extime = item.extime - num;
                item.extime = item.extime < 0 ? 0 : item.extime;
                mListContent.DataProvider.UpdateItem(item);
            }
        }
        // The fresh exchange list then replaces these local edits with the server's numbers.
        mModel.DoExchangeList();
    }

    private void InitializeData()
    {
        // The product is divided as integers before becoming a float, so a 1080x1920 screen gives
        // 1228800 / 1080 = 1137.
        float defaultHeight = 640 * Screen.height / Screen.width;
        Vector4 viewRange;
        viewRange = new Vector4();
        Vector4 tmp = panel.baseClipRegion;
        viewRange.x = tmp.x;
        viewRange.z = tmp.z;
        // The clip is 400 shorter than that height, and its centre sits below the panel origin. A
        // height of 1137 gives w = 737 and y = -388.5.
        viewRange.w = defaultHeight - 400;
        viewRange.y = -viewRange.w / 2 - 20;

        panel.baseClipRegion = viewRange;
    }

    private void StartOpenType()
    {
        // ShowType "1" opens the ranking tab, "2" the exchange tab, and anything else the arena
        // tab.
        switch ((string)mModel.ShowType)
        {
            case "1":
                tabRank.value = true;
                break;
            case "2":
                tabExchange.value = true;
                break;
            default:
                tabArena.value = true;
                break;
        }
        // Cleared so that the next opening falls back to the arena tab unless a caller sets
        // ShowType again.
        mModel.ShowType = string.Empty;
    }

    private void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Get_challenge_list_succ", OnChallengeList);
            mModel.RemoveObserver("Get_rank_list_succ", OnRankList);
            mModel.RemoveObserver("Get_exchange_list_succ", OnExchangeList);
            mModel.RemoveObserver("Update_area_user", OnUpdateUser);
            mModel.RemoveObserver("ExchangeGoodsResult", OnExchangeGoodsResult);
            mModel = null;
        }
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateUserAfter", OnUpdateUser);
        }
        UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
    }

    private void OnTriggerEvent(string type, object data)
    {
        switch (type)
        {
            case "Refresh_challenge_list":
                mModel.DoChallengeRefresh();
                break;
            case "Ranking_fight":
                mModel.DoRankingFight(data);
                break;
            case "Exchange_item":
                ArenaExchangeListValue value = (ArenaExchangeListValue)data;
                // With more than one exchange left and moretimes equal to 1, the player picks a
                // quantity in a window given extime as the count and the current reputation.
                // Otherwise exactly one is exchanged at once.
                if (value.extime > 1 && value.moretimes == 1)
                {
                    ArenaGoodsValue m_data = new ArenaGoodsValue();
                    m_data.num = value.extime;
                    m_data.reputation = mModel.athleticsVal.score;

                    m_data.exid = value.exid;
                    // The window is made once as a child of this screen and is only re-activated
                    // after that.
                    if (mArenaChangeController == null)
                    {
                        GameObject prefab = AssetManager.LoadAtModule("ArenaChangeWindow", "Arena");
                        GameObject win = Instantiate(prefab) as GameObject;
                        win.transform.parent = transform;
                        win.transform.localScale = Vector3.one;
                        mArenaChangeController = win.GetComponent<ArenaChangeWindowController>();
                    }
                    mArenaChangeController.gameObject.SetActive(true);
                    mArenaChangeController.Data = m_data;
                }
                else
                {
                    mModel.DoExchangeGoods(value.exid, 1);
                }
                break;
            case "Show_hero":
                UIGoodsItemRenderer.ShowItem(data);
                break;
            default:
                break;
        }
    }

    private void OnTab()
    {
        // onChange fires for a toggle turning off as well as on, so each branch needs its toggle
        // to be on and not already selected.
        if (tabArena.value && mSelectTab != tabArena)
        {
            mSelectTab = tabArena;
            mModel.DoChallengeList();
            mListContent.ItemRenderer = AssetManager.LoadAtModule("ArenaItemRenderer", "Arena");
            // Clearing the provider drops rows drawn with the old renderer until the reply fills
            // the list.
            mListContent.DataProvider = null;
        }
        else if (tabExchange.value && mSelectTab != tabExchange)
        {
            mSelectTab = tabExchange;
            mModel.DoExchangeList();
            mListContent.ItemRenderer = AssetManager.LoadAtModule("ArenaExchangeItemRenderer", "Arena");
            mListContent.DataProvider = null;
        }
        else if (tabRank.value && mSelectTab != tabRank)
        {
            mSelectTab = tabRank;
            mModel.DoRankingList();
            mListContent.ItemRenderer = AssetManager.LoadAtModule("ArenaRankItemRenderer", "Arena");
            mListContent.DataProvider = null;
        }
    }

    private void OnChallengeList(object data)
    {
        getRewardTime.text = TimeHelper.GetString(mModel.ctime);
        // Removing before adding keeps a single timer running when challenge lists arrive
        // repeatedly, as after each refresh or battle.
        UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
        UpdateManager.GetInstance().AddTimerHandler(TimerHandler, 1);
        // When the challenge list is already shown, rows are updated in place to keep the scroll
        // position; a reply of another length replaces the list.
        if (arenaInfo.gameObject.activeSelf && mListContent.DataProvider != null && mListContent.DataProvider.Count == ((ListCollection)data).Count)
        {
            for (int i = 0; i < mListContent.DataProvider.Count; i++)
            {
                ArenaDefianterInfoValue infoData = (ArenaDefianterInfoValue)mListContent.DataProvider[i];
                ArenaDefianterInfoValue value = (ArenaDefianterInfoValue)((ListCollection)data)[i];
                infoData.Copy(value);
                mListContent.DataProvider.UpdateItem(infoData);
            }
        }
        else
        {
            arenaInfo.gameObject.SetActive(true);
            rankInfo.gameObject.SetActive(false);
            exchangeInfo.gameObject.SetActive(false);

            mListContent.DataProvider = (ListCollection)data;

            for (int i = 0; i < mListContent.DataProvider.Count; i++)
            {
                ArenaDefianterInfoValue infoData = (ArenaDefianterInfoValue)mListContent.DataProvider[i];
                // On a fresh list the panel springs to the player's own row. With itemSize 100, 10
                // rows and a 400-high panel, row 3 leaves 700 below it, more than 400, so the list
                // scrolls up 300. Row 8 leaves 200, so it scrolls up 1000 - 400 = 600 and stops at
                // the last page.
                if (infoData.userid == ModelManager.GetModel<GlobalModel>().User.id)
                {
                    int allHeight = mListContent.itemSize * mListContent.DataProvider.Count;
                    int upHeight = (allHeight - mListContent.itemSize * i) > panel.height ? mListContent.itemSize * (i) : allHeight - (int)panel.height;
                    SpringPanel.Begin(panel.gameObject, new Vector3(0f, panel.transform.localPosition.y + upHeight, 0f), 8f);
                    break;
                }
            }
        }

        updateUserInfo();
    }

    private void OnRankList(object data)
    {
        // Ranking and exchange replies always rebuild the list; only the challenge list can update
        // rows in place.
        rankInfo.gameObject.SetActive(true);
        arenaInfo.gameObject.SetActive(false);
        exchangeInfo.gameObject.SetActive(false);
        updateUserInfo();
        mListContent.DataProvider = (ListCollection)data;
    }

    private void OnExchangeList(object data)
    {
        exchangeInfo.gameObject.SetActive(true);
        rankInfo.gameObject.SetActive(false);
        arenaInfo.gameObject.SetActive(false);
        updateUserInfo();
        mListCollection.Clear();
        // mListCollection now refers to the reply's collection, which OnExchangeGoodsResult
        // searches.
        mListCollection = (ListCollection)data;
        mListContent.DataProvider = mListCollection;
    }

    private void updateUserInfo()
    {
        // Fills the labels of all three panels at once, from the athletics values of the latest
        // list reply and the global user, so hidden panels are already current when shown.
        reputationNum.text = "声望:" + mModel.athleticsVal.score;
        enduranceNum.text = "耐力:" + GlobalModel.GetUser().endurace + "/" + GlobalModel.GetUser().endu_max;
        silverNum.text = GlobalModel.GetUser().silver.ToString();
        goldNum.text = GlobalModel.GetUser().gold.ToString();

        curRankNum.text = "我的排名:[FFFF00]" + mModel.athleticsVal.order_num + "[-]";

        rankRankNum.text = "我的排名:[FFFF00]" + mModel.athleticsVal.order_num + "[-]";

        exchangeReputationNum.text = mModel.athleticsVal.score.ToString();
        exchangeBadgeNum.text = mModel.athleticsVal.medal.ToString();
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Show("Main");
    }

    private void OnTimeClick()
    {
        AudioManager.PlayButtonSound();
        Alert.Show("竞技场会在每天的22点发放奖励", string.Empty, (uint)AlertButtonFlags.OK, null, null);
    }

    private void TimerHandler()
    {
        // The local clock moves on every tick, the cooldown's too, so the countdown to 22:00 that
        // follows it starts from the right time.
        mNowTime = mNowTime.AddSeconds(1);
        // Comparing time-of-day strings matches to the second and ignores the date and fractional
        // seconds. Once the target is reached, it moves a day later.
        if (mNowTime.ToLongTimeString() == mToTime.ToLongTimeString())
        {
            mToTime = mToTime.AddDays(1);
        }
        // While a cooldown remains it is counted down and shown. At zero the label shows the time
        // left until the next 22:00.
        if (mModel.ctime > 0)
        {
            mModel.ctime--;
            getRewardTime.text = TimeHelper.GetString(mModel.ctime);
        }
        else
        {
            TimeSpan t1 = new TimeSpan(mNowTime.Ticks);
            TimeSpan t2 = new TimeSpan(mToTime.Ticks);
            TimeSpan t3 = t1.Subtract(t2).Duration();
            // TimeSpan text such as 01:30:00.1234567 keeps the fraction carried from DateTime.Now;
            // the first eight characters leave hh:mm:ss.
            getRewardTime.text = t3.ToString().Substring(0, 8);
        }
    }

    private void OnUpdateUser(object data)
    {
        // Refreshes only endurance, silver and gold; reputation and rank wait for the next list
        // reply.
        enduranceNum.text = "耐力:" + GlobalModel.GetUser().endurace + "/" + GlobalModel.GetUser().endu_max;
        silverNum.text = GlobalModel.GetUser().silver.ToString();
        goldNum.text = GlobalModel.GetUser().gold.ToString();
    }
}
