/*
 * Keeps client-side views of tactics and stones on top of GlobalModel, sends tactics and stone
 * requests through SocketManager, and applies the matching replies. Each public Do method pushes a
 * request, and the callback registered in the constructor for the same message pair later checks
 * the result. That callback writes the returned values into GlobalModel, patches this model's
 * caches and notifies observers with an event name such as "ComposeSucceed". The tactics, combine,
 * fragment, sell and per-minor-type stone lists are built on their first Get call and reused until
 * Clear or a callback drops them. Some lookups read caches that only an earlier Get call fills.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TacticsModel : Model {

    /// <summary>
    /// The tactics currently marked on in this model's view; set by GetAllTactics, ComposeCallback,
    /// ActiveCallback or the ActiveTactics setter.
    /// </summary>
    private TacticsValue mActiveTactics;
    private TacticsValue mSelectTactics;

    /// <summary>
    /// Sorted copy of GlobalModel.Tactics built by GetAllTactics; GetAbsorbTactics and
    /// GetActiveTactics read it without building it, so GetAllTactics must have run first.
    /// </summary>
    private List<TacticsValue> mTactics;
    /// <summary>
    /// Holds only tactics whose combine flag is 1; built by GetAllCombineTactics and appended to
    /// when a compose succeeds.
    /// </summary>
    private List<TacticsValue> mCombineTactics;
    private ListCollection mFragments;
    /// <summary>
    /// StoneCheckValue wrappers for sellable stones; set to null after inserts and smelts so
    /// GetSellStones rebuilds it, and trimmed in place after a sale.
    /// </summary>
    private ListCollection mSellStones;

    /// <summary>
    /// Stone lists keyed by XmlFushi minor type, filled one type at a time by GetStoneByMinorType;
    /// UpdateStone only patches types already present here.
    /// </summary>
    private Dictionary<int, ListCollection> mStoneMap;

    private GlobalModel mGlobalModel;

    private SocketManager mSocketManager;

    public TacticsModel() {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mStoneMap = new Dictionary<int, ListCollection>();

        mSocketManager = SocketManager.GetInstance();
        // Each registration pairs with the Do method that pushes the same two numbers; 31/4 and
        // 31/10 both go to StrengthenCallback, so DoStrengthenMore and DoStrengthenOnce share one
        // reply path.
        mSocketManager.RegisterCallback(31, 2, ComposeCallback, true);
        mSocketManager.RegisterCallback(31, 3, ActiveCallback, true);
        mSocketManager.RegisterCallback(31, 4, StrengthenCallback, true);
        mSocketManager.RegisterCallback(31, 10, StrengthenCallback, true);
        mSocketManager.RegisterCallback(31, 5, AbsorbCallback, true);
        mSocketManager.RegisterCallback(31, 7, InsertStoneCallback, true);
        mSocketManager.RegisterCallback(31, 8, IdentifyStoneCallback, true);
        mSocketManager.RegisterCallback(31, 9, SmeltStoneCallback, true);
        // Selling uses a different message pair from the other requests, so SellStoneCallback
        // filters on the request's bid.
        mSocketManager.RegisterCallback(3, 5, SellStoneCallback, true);
    }

    // Socket回调
    private void ComposeCallback(ASObject response, ASObject request) {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if(ActionResult.Check(result, false, true)) {
            LabelAlert.Show(result.msg);

            // Stays null when formList is empty, so observers of ComposeSucceed can receive null.
            TacticsValue newTactics = null;
            List<TacticsValue> temp = new List<TacticsValue>();
            ObjectHelper.SetValue(temp, response["formList"]);
            if(temp.Count > 0) {
                // Only the first returned entry is used, and the instance GlobalModel returns,
                // rather than the raw response entry, is the one kept as active and appended.
                newTactics = mGlobalModel.UpdateTactics(temp[0]);
                if(newTactics.is_on == 1) {
                    mActiveTactics = newTactics;
                }
                // If the combine list has not been built yet it stays null, and
                // GetAllCombineTactics builds it from GlobalModel on its next call.
                if(mCombineTactics != null) {
                    mCombineTactics.Add(newTactics);
                }
            }

            NotifyAnObserver("ComposeSucceed", newTactics);
        }
    }

    private void ActiveCallback(ASObject response, ASObject request) {
        // Unlike the other callbacks, the whole response is read as the ActionResult rather than
        // its actionResult field.
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if(ActionResult.Check(result, false, true)) {
            LabelAlert.Show(result.msg);

            // The old flag is cleared first so the previous and new entries are not both marked on
            // in this model.
            if(mActiveTactics != null) {
                mActiveTactics.is_on = 0;
            }
            // The tid comes from the echoed request, not the response, so it is the one DoActive
            // sent.
            int tid = (int)request["tid"];
            TacticsValue activeTactics = mGlobalModel.GetTacticsByTID(tid);
            activeTactics.is_on = 1;
            mActiveTactics = activeTactics;
            NotifyAnObserver("ActiveSucceed", activeTactics);

            // 更新所有上阵武将的属性
            HeroHelper.InvalidateLineupHeroAttributeCache();
        }
    }

    private void StrengthenCallback(ASObject response, ASObject request) {
        if(ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL)) {
            List<TacticsValue> temp = new List<TacticsValue>();
            ObjectHelper.SetValue(temp, response["formList"]);

            ASObject result = new ASObject();
            if(temp.Count > 0) {
                // Deltas are taken from the stored entry before UpdateTactics writes the new
                // values; e.g. stored experience 120 at level 3 and returned 200 at level 4 give
                // exp 80 and level 1.
                TacticsValue origin = mGlobalModel.GetTacticsByTID(temp[0].tid);
                int preExp = TacticsHelper.CalculateExperience(origin);
                int newExp = TacticsHelper.CalculateExperience(temp[0]);
                result["exp"] = newExp - preExp;
                result["level"] = temp[0].level - origin.level;
                mGlobalModel.UpdateTactics(temp[0]);
            }
            // An empty formList still notifies, with an ASObject that has no exp or level.
            NotifyAnObserver("StrengthenSucceed", result);
        }
    }

    private void AbsorbCallback(ASObject response, ASObject request) {
        if(ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL)) {
            List<TacticsValue> temp = new List<TacticsValue>();
            ObjectHelper.SetValue(temp, response["formList"]);

            ASObject result = new ASObject();
            // Index 0 is the tactics that absorbed, and its deltas are read before any update;
            // every returned entry, including the others, is then written back to GlobalModel.
            for(int index = 0; index < temp.Count; index++) {
                if(index == 0) {
                    TacticsValue origin = mGlobalModel.GetTacticsByTID(temp[0].tid);
                    int preExp = TacticsHelper.CalculateExperience(origin);
                    int newExp = TacticsHelper.CalculateExperience(temp[0]);
                    result["exp"] = newExp - preExp;
                    result["level"] = temp[0].level - origin.level;
                }
                mGlobalModel.UpdateTactics(temp[index]);
            }
            NotifyAnObserver("AbsorbSucceed", result);
        }
    }

    private void InsertStoneCallback(ASObject response, ASObject request) {
        if(ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL)) {
            List<StoneValue> temp = new List<StoneValue>();
            ObjectHelper.SetValue(temp, response["stoneList"]);
            StoneValue lastStone = null;
            // Each stone is stored in GlobalModel first and the instance it returns is patched
            // into the minor-type cache; the last one is sent to observers, or null if the list is
            // empty.
            for(int index = 0; index < temp.Count; index++) {
                lastStone = mGlobalModel.UpdateStone(temp[index]);
                UpdateStone(lastStone);
            }
            // The sell list holds only stones whose suit is 0, so it is dropped here and rebuilt
            // on the next GetSellStones call.
            mSellStones = null;
            NotifyAnObserver("InsertSucceed", lastStone);
        }
    }

    private void IdentifyStoneCallback(ASObject response, ASObject request) {
        if(ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL)) {
            List<StoneValue> temp = new List<StoneValue>();
            ObjectHelper.SetValue(temp, response["stoneList"]);
            for(int index = 0; index < temp.Count; index++) {
                StoneValue sv = mGlobalModel.UpdateStone(temp[index]);
                UpdateStone(sv);
            }
            NotifyAnObserver("IdentifySucceed", null);
        }
    }

    private void SmeltStoneCallback(ASObject response, ASObject request) {
        if(ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL)) {
            List<StoneValue> temp = new List<StoneValue>();
            ObjectHelper.SetValue(temp, response["stoneList"]);
            for(int index = 0; index < temp.Count; index++) {
                StoneValue sv = mGlobalModel.UpdateStone(temp[index]);
                UpdateStone(sv);
            }
            // Observers get an ArrayList copy of the returned stones, which TacticsStoneController
            // passes to RewardPopup.
            ArrayList results = new ArrayList(temp);
            NotifyAnObserver("SmeltSucceed", results);
            mSellStones = null;
        }
    }

    private void SellStoneCallback(ASObject response, ASObject request) {
        int bid = (int)request["bid"];
        // Only requests built by DoSellStone carry bid 14; other replies on this message pair are
        // ignored.
        if(bid != 14) {
            return;
        }
        if(ActionResult.Check(response, ActionResult.Type.LABEL)) {
            // The sold stones are read back from the request string of "etid:num|" entries; e.g.
            // "12:3|15:1|" splits into "12:3", "15:1" and an empty last entry, which the loop
            // bound skips.
            string istr = (string)request["istr"];
            string[] items = istr.Split('|');
            for(int index = 0; index < items.Length - 1; index++) {
                string[] item = items[index].Split(':');
                int etid = int.Parse(item[0]);
                // In both caches an entry is removed only when its num has dropped to 0; otherwise
                // it is left in place.
                UpdateStone(etid);
                UpdateSellStone(etid);
            }
            NotifyAnObserver("SellSucceed", null);
        }
    }

    private void UpdateStone(int tid) {
        // Stops at the first stone with a matching etid in any cached type and removes it only if
        // its num is 0; the return right after removal means the loop never continues over the
        // changed list.
        foreach(KeyValuePair<int, ListCollection> query in mStoneMap) {
            for(int index = 0; index < query.Value.Count; index++) {
                StoneValue sv = query.Value[index] as StoneValue;
                if(sv.etid == tid) {
                    if(sv.num == 0) {
                        query.Value.Remove(sv);
                    }
                    return;
                }
            }
        }
    }

    private void UpdateSellStone(int tid) {
        // Same rule as UpdateStone(int), applied to the sell list; it reads mSellStones directly,
        // so GetSellStones must have built it.
        for(int index = 0; index < mSellStones.Count; index++) {
            StoneCheckValue scv = mSellStones[index] as StoneCheckValue;
            if(scv.stone.etid == tid) {
                if(scv.stone.num == 0) {
                    mSellStones.Remove(scv);
                }
                return;
            }
        }
    }

    // 消息
    public void DoCompose(int itemID) {
        // Sends the fragment's item id; the reply arrives in ComposeCallback.
        ASObject request = new ASObject();
        request["fargment_id"] = itemID;
        mSocketManager.PushMessage(31, 2, request);
    }

    public void DoActive(int tid) {
        ASObject request = new ASObject();
        request["tid"] = tid;
        mSocketManager.PushMessage(31, 3, request);
    }

    public void DoStrengthenMore(int tid) {
        // Sends only the tactics id, while DoStrengthenOnce also names one fragment; both replies
        // reach StrengthenCallback.
        ASObject request = new ASObject();
        request["tid"] = tid;
        mSocketManager.PushMessage(31, 4, request);
    }

    public void DoStrengthenOnce(int tid, int fragTID) {
        ASObject request = new ASObject();
        request["tid"] = tid;
        request["fargment_tid"] = fragTID;
        mSocketManager.PushMessage(31, 10, request);
    }

    public void DoAbsorb(int tid, int stid) {
        ASObject request = new ASObject();
        request["tid"] = tid;
        request["stid"] = stid;
        mSocketManager.PushMessage(31, 5, request);
    }

    public void DoInsertStone(int suit, int tid) {
        ASObject request = new ASObject();
        request["suit"] = suit;
        request["etid"] = tid;
        mSocketManager.PushMessage(31, 7, request);
    }

    public void DoIdentifyStone(int tid) {
        ASObject request = new ASObject();
        request["etid"] = tid;
        mSocketManager.PushMessage(31, 8, request);
    }

    public void DoSmeltStone(int tid1, int tid2, int tid3) {
        // The three stone etids come from the smelt popup's item1 to item3.
        ASObject request = new ASObject();
        request["etid1"] = tid1;
        request["etid2"] = tid2;
        request["etid3"] = tid3;
        mSocketManager.PushMessage(31, 9, request);
    }

    public void DoSellStone(string istr) {
        ASObject request = new ASObject();
        // Bid 14 lets SellStoneCallback recognise the reply to this request.
        request["bid"] = 14;
        request["istr"] = istr;
        mSocketManager.PushMessage(3, 5, request);
    }

    public List<TacticsValue> GetAllTactics() {
        // Built once as a copy, so tactics GlobalModel adds later appear here only after Clear;
        // the active tactics is read from GlobalModel at the same time.
        if(mTactics == null) {
            mTactics = new List<TacticsValue>(mGlobalModel.Tactics);
            mTactics.Sort(TacticsValueComparer.Instance);
            mActiveTactics = mGlobalModel.GetTacticsByActive();
        }
        return mTactics;
    }

    public List<TacticsValue> GetAllCombineTactics() {
        if(mCombineTactics == null) {
            mCombineTactics = new List<TacticsValue>();
            for(int index = 0; index < mGlobalModel.Tactics.Count; index++) {
                if(mGlobalModel.Tactics[index].combine == 1) {
                    mCombineTactics.Add(mGlobalModel.Tactics[index]);
                }
            }
        }
        return mCombineTactics;
    }

    public ListCollection GetAbsorbTactics(int tid) {
        ListCollection absorbs = new ListCollection();
        for(int index = 0; index < mTactics.Count; index++) {
            // The target itself and untrained tactics are excluded: a tactics qualifies only with
            // experience above 0 or level above 1, so level 1 with 0 experience is skipped.
            if(mTactics[index].combine == 1 && mTactics[index].tid != tid) {
                if(mTactics[index].exp > 0 || mTactics[index].level > 1) {
                    absorbs.Add(mTactics[index]);
                }
            }
        }
        return absorbs;
    }

    public ListCollection GetAllFragments() {
        if(mFragments == null) {
            mFragments = new ListCollection();
            List<TacticsFragmentValue> temp = mGlobalModel.TacticsFragments;
            for(int index = 0; index < temp.Count; index++) {
                // A fragment is kept only when its configured formation exists in GlobalModel and
                // is a combine tactics.
                XmlFormationFragment xff = XmlModel.Get<XmlFormationFragment>(temp[index].item_id);
                TacticsValue tacticsValue = mGlobalModel.GetTacticsByID(xff.formation_id);
                if(tacticsValue != null && tacticsValue.combine == 1) {
                    mFragments.Add(temp[index]);
                }
            }
        }
        return mFragments;
    }

    public TacticsValue GetActiveTactics() {
        // Reads the is_on flags in mTactics rather than returning mActiveTactics.
        for(int index = 0; index < mTactics.Count; index++) {
            if(mTactics[index].is_on == 1) {
                return mTactics[index];
            }
        }
        return null;
    }

    public TacticsFragmentValue GetFragmentByTID(int tid) {
        for(int index = 0; index < mFragments.Count; index++) {
            TacticsFragmentValue tfv = mFragments[index] as TacticsFragmentValue;
            if(tfv.etid == tid) {
                return tfv;
            }
        }
        return null;
    }

    public ListCollection GetStoneByTypeSuit(int type, int suit) {
        List<StoneValue> temp = mGlobalModel.Stones;
        List<StoneValue> result = new List<StoneValue>();
        for(int index = 0; index < temp.Count; index++) {
            XmlFushi xf = XmlModel.Get<XmlFushi>(temp[index].item_id);
            if(xf == null) {
                continue;
            }
            if(xf.minor_type == type && xf.suit == suit) {
                result.Add(temp[index]);
            }
        }
        // Sorted by StoneValueComparer and wrapped in a new ListCollection on every call; nothing
        // is cached.
        result.Sort(StoneValueComparer.Instance);

        return new ListCollection(result);
    }

    public ListCollection GetSmeltStones(List<int> usedTids, int type, int suit) {
        List<StoneValue> temp = mGlobalModel.Stones;
        List<StoneValue> result = new List<StoneValue>();
        for(int index = 0; index < temp.Count; index++) {
            XmlFushi xf = XmlModel.Get<XmlFushi>(temp[index].item_id);
            // Skips unknown item ids, inserted stones (suit not 0) and etids already in usedTids,
            // so one stone cannot fill two smelt slots.
            if(xf == null || temp[index].suit != 0 || usedTids.IndexOf(temp[index].etid) != -1) {
                continue;
            }
            if(xf.minor_type == type && xf.suit == suit) {
                result.Add(temp[index]);
            }
        }
        result.Sort(StoneValueComparer.Instance);

        return new ListCollection(result);
    }

    public ListCollection GetSellStones() {
        if(mSellStones == null) {
            List<StoneValue> temp = mGlobalModel.Stones;
            // The list is sorted before filtering and then walked from the end, so sell entries
            // appear in reverse comparer order.
            temp.Sort(StoneValueComparer.Instance);
            mSellStones = new ListCollection();
            for(int index = temp.Count - 1; index >= 0; index--) {
                XmlFushi xf = XmlModel.Get<XmlFushi>(temp[index].item_id);
                // Only stones not inserted (suit 0) and flagged sell_able 1 are offered, each
                // wrapped unselected.
                if(temp[index].suit == 0 && xf.sell_able == 1) {
                    StoneCheckValue scv = new StoneCheckValue();
                    scv.stone = temp[index];
                    scv.isSelected = false;
                    mSellStones.Add(scv);
                }
            }
        }
        return mSellStones;
    }

    public ListCollection GetStoneByMinorType(int type) {
        // 本地取
        if(mStoneMap.ContainsKey(type)) {
            // A cached list is re-sorted with StoneComparer on each call, while a freshly built
            // one is sorted with StoneValueComparer.
            mStoneMap[type].Sort(StoneComparer.Instance);
            return mStoneMap[type];
        }

        // 分类
        List<StoneValue> temp = mGlobalModel.Stones;
        List<StoneValue> result = new List<StoneValue>();
        for(int index = 0; index < temp.Count; index++) {
            XmlFushi xf = XmlModel.Get<XmlFushi>(temp[index].item_id);
            if(xf == null) {
                continue;
            }
            if(xf.minor_type == type) {
                result.Add(temp[index]);
            }
        }
        result.Sort(StoneValueComparer.Instance);
        ListCollection lc = new ListCollection(result);
        // The new list is cached so UpdateStone can patch it as stones change.
        mStoneMap.Add(type, lc);
        return lc;
    }

    public StoneValue GetStoneByTID(int type, int tid) {
        if(!mStoneMap.ContainsKey(type)) {
            return null;
        }
        ListCollection lc = mStoneMap[type];
        for(int index = 0; index < lc.Count; index++) {
            StoneValue sv = lc[index] as StoneValue;
            if(sv.etid == tid) {
                return sv;
            }
        }
        return null;
    }

    public void UpdateStone(StoneValue stone) {
        XmlFushi xf = XmlModel.Get<XmlFushi>(stone.item_id);
        // Types never requested through GetStoneByMinorType are ignored here, because
        // GetStoneByMinorType builds them fresh from GlobalModel.
        if(!mStoneMap.ContainsKey(xf.minor_type)) {
            return;
        }
        StoneValue stoneValue = GetStoneByTID(xf.minor_type, stone.etid);
        ListCollection lc = mStoneMap[xf.minor_type];
        // Unknown etid: add the incoming stone; known with num 0 or below: remove the cached
        // entry; otherwise call UpdateItem on the cached entry.
        if(stoneValue == null) {
            lc.Add(stone);
        }
        else if(stoneValue.num <= 0) {
            lc.Remove(stoneValue);
        }
        else {
            lc.UpdateItem(stoneValue);
        }
    }

    // 用来查看的阵法, 用于选择
    public TacticsValue SelectTactics {
        set {
            mSelectTactics = value;
        }
        get {
            return mSelectTactics;
        }
    }

    public TacticsValue ActiveTactics {
        set {
            mActiveTactics = value;
        }
        get {
            return mActiveTactics;
        }
    }

    /// <summary>
    /// Drops every cache so the next Get calls rebuild from GlobalModel; SelectTactics and
    /// ActiveTactics are kept.
    /// </summary>
    public void Clear() {
        mStoneMap.Clear();
        mTactics = null;
        mCombineTactics = null;
        mFragments = null;
        mSellStones = null;
    }
}
