/*
 * Handles the arena's socket group 14. Each Do method sends one message id, and the callback
 * registered for the same id turns the reply into ArenaDefianterInfoValue or
 * ArenaExchangeListValue items and broadcasts them under a named notification. Every list reply
 * also replaces athleticsVal, and the challenge list may update ctime; ArenaController reads both
 * fields directly. Battles go through BattleModel, and afterwards the challenge list is requested
 * again. ShowType lets another screen choose the tab ArenaController opens on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class ArenaModel : Model
{
    /// <summary>
    /// Score, medal and rank of the player from the latest list reply; null until one arrives.
    /// </summary>
    public ArenaAthleticsValue athleticsVal;
    private string mShowType;
    private SocketManager mSocketManager;
    /// <summary>
    /// Cooldown value from the challenge list, which ArenaController lowers by one per timer tick.
    /// </summary>
    public int ctime;

    public ArenaModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(14, 1, ChallengeListCallback, true);
        mSocketManager.RegisterCallback(14, 2, ChallengeRefreshCallback, true);
        mSocketManager.RegisterCallback(14, 3, RankingListCallback, true);
        mSocketManager.RegisterCallback(14, 4, ExchangeListCallback, true);
        mSocketManager.RegisterCallback(14, 5, ExchangeGoodsCallback, true);
    }

    private void ChallengeListCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            athleticsVal = ObjectHelper.Get<ArenaAthleticsValue>(response["athletics"]);
            // ctime keeps its previous value when a reply omits it.
            if (response.ContainsKey("ctime"))
            {
                ctime = (int)response["ctime"];
            }
            object[] source = (object[])response["defianterList"];
            ListCollection result = new ListCollection();
            for (int i = 0; i < source.Length; i++)
            {
                ArenaDefianterInfoValue value = ObjectHelper.Get<ArenaDefianterInfoValue>(source[i]);
                // Entries with userid 0 are dropped, and the rest are sorted by ascending
                // order_num, so ranks 5, 2, 9 become 2, 5, 9.
                if (value.userid != 0)
                {
                    result.Add(value);
                }
            }
            result.Sort(new DefianterComparer());
            NotifyAnObserver("Get_challenge_list_succ", result);
        }
        else
        {
            // A failed challenge list returns to the main module instead of leaving the arena
            // screen empty.
            ModuleManager.Show("Main");
        }
    }

    public void DoChallengeList()
    {
        ASObject request = new ASObject();
        mSocketManager.PushMessage(14, 1, request);
    }

    private void ChallengeRefreshCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            LabelAlert.Show("刷新成功", null);
            // After a successful refresh the challenge list is fetched again, so the new opponents
            // arrive through Get_challenge_list_succ.
            DoChallengeList();
        }
    }

    public void DoChallengeRefresh()
    {
        ASObject request = new ASObject();
        mSocketManager.PushMessage(14, 2, request);
    }

    private void RankingListCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            athleticsVal = ObjectHelper.Get<ArenaAthleticsValue>(response["athletics"]);
            // Ranking entries are filtered the same way but kept in reply order.
            object[] source = (object[])response["defianterList"];
            ListCollection result = new ListCollection();
            for (int i = 0; i < source.Length; i++)
            {
                ArenaDefianterInfoValue value = ObjectHelper.Get<ArenaDefianterInfoValue>(source[i]);
                if (value.userid != 0)
                {
                    result.Add(value);
                }
            }
            NotifyAnObserver("Get_rank_list_succ", result);
        }
    }

    public void DoRankingList()
    {
        ASObject request = new ASObject();
        mSocketManager.PushMessage(14, 3, request);
    }

    private void ExchangeListCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            athleticsVal = ObjectHelper.Get<ArenaAthleticsValue>(response["athletics"]);
            object[] source = (object[])response["exchangeList"];
            ListCollection result = new ListCollection();
            for (int i = 0; i < source.Length; i++)
            {
                ArenaExchangeListValue value = ObjectHelper.Get<ArenaExchangeListValue>(source[i]);
                // Exchange entries are neither filtered nor sorted.
                result.Add(value);
            }
            NotifyAnObserver("Get_exchange_list_succ", result);
        }
    }

    public void DoExchangeList()
    {
        ASObject request = new ASObject();
        mSocketManager.PushMessage(14, 4, request);
    }

    private void ExchangeGoodsCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, false))
        {
            ASObject obj = new ASObject();
            // exid and num are copied from the request into a new object, which the controller
            // receives through ExchangeGoodsResult.
            obj["exid"] = (int)request["exid"];
            obj["num"] = (int)request["num"];
            int num = (int)obj["num"];
            // The reward is looked up with the id of the request this reply answers, so overlapping
            // exchanges each show their own item.
            XmlRankingExchange xml = XmlModel.Get<XmlRankingExchange>((int)obj["exid"]);
            // An exchange without goods ends here, before ExchangeGoodsResult, so the controller's
            // remaining count stays as it was.
            if (xml.exchage_things == string.Empty)
            {
                return;
            }
            // exchage_things is read as kind, id and count. For "6,1001,2" with num 3, an
            // XmlItemDirect is looked up with "1001" and the popup shows 6 of it as item_consume.
            string[] str = xml.exchage_things.Split(',');
            // Kinds 1, 3, 6, 7 and 9 map to item, treasure, item_consume, hero and resource. Any
            // other kind shows no popup but still notifies below.
            switch (int.Parse(str[0]))
            {
                case 1:
                    //武具类型的
                    XmlItemArm dat = XmlModel.Get<XmlItemArm>(str[1]);
                    ArrayList exchangeItemList = new ArrayList();
                    ResourceValue rv = new ResourceValue();
                    rv.id = dat.id;
                    rv.num = int.Parse(str[2]) * num;
                    rv.ctype = "item";
                    exchangeItemList.Add(rv.ToValue());
                    RewardPopup.Show(exchangeItemList, null, string.Empty);
                    break;
                case 3:
                    //珍宝碎片类
                    XmlItemTreasure xmlT = XmlModel.Get<XmlItemTreasure>(str[1]);
                    exchangeItemList = new ArrayList();
                    rv = new ResourceValue();
                    rv.id = xmlT.id;
                    rv.num = int.Parse(str[2]) * num;
                    rv.ctype = "treasure";
                    exchangeItemList.Add(rv.ToValue());
                    RewardPopup.Show(exchangeItemList, null, string.Empty);
                    break;
                case 6:
                    //道具类型的
                    XmlItemDirect xmlI = XmlModel.Get<XmlItemDirect>(str[1]);
                    exchangeItemList = new ArrayList();
                    rv = new ResourceValue();
                    rv.id = xmlI.id;
                    rv.num = int.Parse(str[2]) * num;
                    rv.ctype = "item_consume";
                    exchangeItemList.Add(rv.ToValue());
                    RewardPopup.Show(exchangeItemList, null, string.Empty);
                    break;
                case 7:
                    //武将类型的
                    XmlHero xmlH = XmlModel.Get<XmlHero>(str[1]);
                    exchangeItemList = new ArrayList();
                    rv = new ResourceValue();
                    rv.id = xmlH.id;
                    rv.num = int.Parse(str[2]) * num;
                    rv.ctype = "hero";
                    exchangeItemList.Add(rv.ToValue());
                    RewardPopup.Show(exchangeItemList, null, string.Empty);
                    break;
                case 9:
                    //资源类型的
                    XmlResourceBaseCell xmlR = XmlModel.Get<XmlResourceBaseCell>(str[1]);
                    exchangeItemList = new ArrayList();
                    rv = new ResourceValue();
                    rv.id = xmlR.id;
                    rv.num = int.Parse(str[2]) * num;
                    rv.ctype = "resource";
                    exchangeItemList.Add(rv.ToValue());
                    RewardPopup.Show(exchangeItemList, null, string.Empty);
                    break;
                default:
                    break;
            }
            NotifyAnObserver("ExchangeGoodsResult", obj);
        }
        else
        {
            // A failed exchange shows the server message only when status is 0.
            ActionResult result = ObjectHelper.Get<ActionResult>(response);
            if (result.status == 0)
            {
                LabelAlert.Show(result.msg, null);
            }
        }
    }

    public void DoExchangeGoods(int exid, int num)
    {
        ASObject obj = new ASObject();
        obj["exid"] = exid;
        obj["num"] = num;
        mSocketManager.PushMessage(14, 5, obj);
    }

    public void DoRankingFight(object data)
    {
        // The opponent's rank and user id are all that the battle request takes from the list row.
        ArenaDefianterInfoValue defianter = (ArenaDefianterInfoValue)data;
        BattleArenaValue info = new BattleArenaValue();
        info.order_num = defianter.order_num;
        info.opponentid = defianter.userid;
        BattleModel model = ModelManager.GetModel<BattleModel>();
        // Both handlers are registered as one-shot observers before StartBattle; whichever reports
        // first refreshes the challenge list.
        model.AddOnceObserver("BattleFinish", OnBattleFinish);
        model.AddOnceObserver("BattleError", OnBattleError);
        model.StartBattle(info);
    }

    private void OnBattleFinish(object data)
    {
        // Whatever the result, the challenge list is requested again. Update_area_user then lets
        // the controller refresh endurance, silver and gold.
        BattleResult result = (BattleResult)((int)data);
        if (result == BattleResult.Victory)
        {
            DoChallengeList();
        }
        else if (result == BattleResult.Defeat)
        {
            DoChallengeList();
        }
        else
        {
            DoChallengeList();
        }
        NotifyAnObserver("Update_area_user", null);
    }

    private void OnBattleError(object data)
    {
        DoChallengeList();
    }

    private void RankingShameCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
        }
    }

    public void DoRankingShame()
    {
        ASObject request = new ASObject();
        mSocketManager.PushMessage(14, 7, request);
    }

    public object ShowType
    {
        get { return mShowType; }
        // Non-string values are stored as their text, so ShowType = 1 reads back as "1", which
        // ArenaController matches. Assign string.Empty to clear it.
        set { mShowType = value is string ? (string)value : value.ToString(); }
    }

    public class DefianterComparer : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            // Orders rows by ascending order_num by subtracting one rank from the other.
            return ((ArenaDefianterInfoValue)x).order_num - ((ArenaDefianterInfoValue)y).order_num;
        }
    }

}
