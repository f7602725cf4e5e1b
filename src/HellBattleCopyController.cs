/*
 * Builds and refreshes the panel for the player's current run: the floor label, star totals, how
 * many floors remain to the next reward and to the next attribute bonus, a list of difficulty
 * choices for the floor, four attribute bonus labels and the revive markers. Start finds and lays
 * out every widget, sizing the difficulty list from Config.RealHeight, and wires up the list and
 * the reset button. CommitData reads mData as a HellBattleVO and fills all of them. Picking a
 * difficulty hands its type_level to HellBattleModel to start a battle. The reset button asks for
 * confirmation before HellBattleModel resets the run.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class HellBattleCopyController : UIScriptBehaviour
{
    #region property

    private UILabel mLblCopy;

    private UILabel mLblSum;

    private UILabel mLblLeft;

    private UILabel mLblReward;

    private UILabel mLblNature;

    private UILabel mLblDesc;

    private UIGrid mGrid;

    private List<GameObject> mGameObj;

    private UIPanel mPnlReward;

    private UIListContent mListContent;

    private ListCollection mListCollection;

    private UISprite[] mLife;

    private UIButton mBtnRes;

    #endregion

    #region main

    protected override void Start()
    {
        UILabel lblTitle = UnityHelper.GetLabel(transform,"Canvas/LabelTittle");

        lblTitle.text = "[f8e406]闯关状态";

        lblTitle.MakePixelPerfect();

        mLblCopy = UnityHelper.GetLabel(transform, "CopyCanvas/Tittle/LabelCopy");
        
        mLblCopy.text = string.Empty;

        UILabel lblSum = UnityHelper.GetLabel(transform, "Canvas/LabelSum");

        lblSum.text = "[f8e406]共得";

        lblSum.MakePixelPerfect();

        mLblSum = UnityHelper.GetLabel(transform, "Canvas/LabelSum/Sprite/Label");

        mLblSum.text = string.Empty;

        UILabel lblLeft = UnityHelper.GetLabel(transform, "Canvas/LabelLeft");
        
        lblLeft.text = "[f8e406]剩余";

        lblLeft.MakePixelPerfect();

        mLblLeft = UnityHelper.GetLabel(transform, "Canvas/LabelLeft/Sprite/Label");

        mLblLeft.text = string.Empty;

        mLblReward = UnityHelper.GetLabel(transform, "Canvas/LabelReward");

        mLblReward.text = string.Empty;

        mLblNature = UnityHelper.GetLabel(transform, "Canvas/LabelNature");

        mLblNature.text = string.Empty;

        mGrid = UnityHelper.Get<UIGrid>(transform, "Canvas/Grid");

        UISprite canvas = UnityHelper.GetSprite(transform, "Canvas");

        canvas.transform.localPosition = new Vector3(0, -140);

        UISprite copyCanvas = UnityHelper.GetSprite(transform, "CopyCanvas");

        // The cast applies before the division, so the arithmetic is integer. For example, a
        // RealHeight of 1137 gives (int)967 / 2 = 483.
        copyCanvas.height = (int)(Config.RealHeight - 50f - 120f) / 2;

        // Places the list area 25 units below the bottom of the status canvas, which sits at y =
        // -140.
        copyCanvas.transform.localPosition = new Vector3(0, canvas.transform.localPosition.y - canvas.height - 25f);

        mPnlReward = UnityHelper.Get<UIPanel>(transform, "CopyCanvas/ScrollView");

        Vector4 baseClipRegion = mPnlReward.baseClipRegion;

        // The clip height is 50 less than the list area's height. Its centre is at -height/2, so
        // the visible region starts at the panel origin and extends downward. For example, a
        // height of 483 gives w = 433 and y = -216.5.
        baseClipRegion.w = copyCanvas.height - 50;

        baseClipRegion.y = -baseClipRegion.w / 2f;
        
        mPnlReward.baseClipRegion = baseClipRegion;

        mPnlReward.transform.localPosition = new Vector3(0, mPnlReward.transform.localPosition.y - 25f);

        mListContent = mPnlReward.GetComponentInChildren<UIListContent>();

        mListContent.ItemRenderer = AssetManager.LoadAtModule("HellBattleCopyItemRenderer", "HellBattle");

        mListContent.itemSize = 130;
        
        mListContent.childrenCount = 3;

        // Every row renderer reports its clicks through this handler. Only the start-button type
        // string is acted on.
        mListContent.eventHandler = OnClickItem;

        mListCollection = new ListCollection();

        mGameObj = new List<GameObject>();

        Transform border = UnityHelper.Get<Transform>(transform, "Border");

        border.localPosition = new Vector3(0, -90f);
        
        GameObject lifeGrid = UnityHelper.GetObject(border, "Label/Grid");

        // Passing true also collects sprites that are already inactive. All of them stay hidden
        // until CommitData shows one per remaining revive.
        mLife = lifeGrid.GetComponentsInChildren<UISprite>(true);

        for (int i = 0; i < mLife.Length; i++)
        {
            mLife[i].gameObject.SetActive(false);
        }

        mBtnRes = UnityHelper.GetButton(border, "Btn");

        EventDelegate.Add(mBtnRes.onClick, OnClickRes);

        mLblDesc = UnityHelper.GetLabel(border, "LabelDesc");

        base.Start();
    }

    /// <summary>
    /// The renderer passes the row's HellBattleCopyVO as data. Its type_level, the 1-based
    /// difficulty index, becomes the battle request. HellId is taken from this panel's HellBattleVO
    /// and set only after the request has been handed to the model.
    /// </summary>
    private void OnClickItem(string type, object data)
    {
        if (type == HellBattleCopyItemRenderer.OnClick)
        {
            HellBattleCopyVO copy = (HellBattleCopyVO)data;

            ASObject request = new ASObject();

            request["type_level"] = copy.type_level;
            
            HellBattleModel model = ModelManager.GetModel<HellBattleModel>();

            model.DoStartBreakHellRequest(request);

            HellBattleVO vo = (HellBattleVO)mData;

            model.HellId = vo.hell_id;
        }
    }

    private void OnClickRes()
    {
        // OnClickResYes receives whichever button was chosen. Only the YES button leads to a reset
        // request.
        Alert.Show("重置将立即结束本次挑战，你决定要重置吗？",string.Empty,3u,null,OnClickResYes);
    }

    private void OnClickResYes(uint detail)
    {
        if (detail == AlertButton.YES)
        {
            HellBattleModel model = ModelManager.GetModel<HellBattleModel>();

            model.DoResetHellStatusRequest();
        }
    }

    /// <summary>
    /// The current floor's table row is looked up by vo.hell_id. The full list is used only to find
    /// the last floor id, which bounds both counting loops.
    /// </summary>
    protected override void CommitData()
    {
        HellBattleVO vo = (HellBattleVO)mData;

        XmlHellArmy copy = XmlModel.Get<XmlHellArmy>(vo.hell_id);

        List<XmlHellArmy> lstXml = XmlModel.GetAll<XmlHellArmy>();

        int firstReward = 0;

        int firstNature = 0;

        // Counts floors forward from the current one until hell_level starts with 1, or up to the
        // last floor. The count includes the floor that matches, so a match on the current floor
        // gives 1. The guard and the bound compare against the last entry's id, so they assume
        // that ids are contiguous and sorted.
        for (int i = 0; copy.id + i <= lstXml[lstXml.Count - 1].id; i++)
        {
            if (lstXml[lstXml.Count - 1].id > copy.id)
            {
                XmlHellArmy data = XmlModel.Get<XmlHellArmy>(copy.id + i);

                string[] arr = data.hell_level.Split(',');

                firstNature++;

                if (int.Parse(arr[0]) == 1)
                {
                    break;
                }
            }            
        }

        // The counting is the same as in the loop above, but it stops at a floor marked 2. Because
        // && binds tighter than ||, this reads as (two fields and the second is 2) or (the first
        // is 2). So both "1,2" and "2" end the count.
        for (int i = 0; copy.id + i <= lstXml[lstXml.Count - 1].id; i++)
        {
            if (lstXml[lstXml.Count - 1].id > copy.id)
            {
                XmlHellArmy data = XmlModel.Get<XmlHellArmy>(copy.id + i);

                string[] arr = data.hell_level.Split(',');

                firstReward++;

                if (arr.Length == 2 && int.Parse(arr[1]) == 2 || int.Parse(arr[0]) == 2)
                {
                    break;
                }
            }           
        }

        mLblReward.text = "[01fd30]再过" + firstReward + "关结算奖励";

        mLblReward.MakePixelPerfect();      

        mLblNature.text = "[01fd30]再过" + firstNature + "关加成属性";

        mLblNature.MakePixelPerfect();

        List<HellBattleCopyVO> lst = new List<HellBattleCopyVO>();

        // Each hell_difficulty_ entry has the form "name,star" and becomes one list row.
        // type_level is the entry's position plus one, so the first entry is level 1.
        for (int i = 0; i < copy.hell_difficulty_.Length; i++)
        {
            HellBattleCopyVO ret = new HellBattleCopyVO();

            ret.hell_id = vo.hell_id;

            ret.type_level = i + 1;
            
            ret.hell_head = copy.hell_head;

            string[] arr = copy.hell_difficulty_[i].Split(',');

            ret.name = arr[0];

            ret.star = int.Parse(arr[1]);

            ret.worth_coin = copy.worth_coin;

            ret.boss_ID = copy.boss_ID;

            lst.Add(ret);
        }

        // Reversing puts the last difficulty entry at the top of the list.
        lst.Reverse();

        mListCollection.Clear();

        foreach (HellBattleCopyVO item in lst)
        {
            mListCollection.Add(item);
        }

        mListContent.DataProvider = mListCollection;

        // floor is zero-based, so a floor of 0 is shown as 1.
        mLblCopy.text = "[f8e406]第[ffffff]" + (vo.floor + 1).ToString() + "[f8e406]" + "关";

        mLblCopy.MakePixelPerfect();

        mLblSum.text = "[f8e406]" + vo.total_star.ToString();

        mLblSum.MakePixelPerfect();

        mLblLeft.text = "[f8e406]" + vo.consume_star.ToString();

        mLblLeft.MakePixelPerfect();

        // Labels built by an earlier CommitData are destroyed first, so repeated refreshes do not
        // stack extra labels.
        for (int i = 0; i < mGameObj.Count; i++)
        {
            Destroy(mGameObj[i].gameObject);
        }

        mGameObj.Clear();

        // Exactly four labels are built, each tied to one fixed property type. Its value is copied
        // from the matching entry in vo.property. If several entries match, the last one wins. If
        // none match, value is not set here.
        for (int i = 0; i < 4; i++)
        {
            GameObject prefab = AssetManager.LoadAtModule("HellBattleLabel", "HellBattle");

            GameObject go = Instantiate(prefab) as GameObject;

            go.transform.parent = mGrid.transform;

            go.transform.localScale = Vector3.one;

            go.transform.localPosition = Vector3.zero;

            HellBattleLabel label = go.GetComponent<HellBattleLabel>();

            HellBattleProperty property = new HellBattleProperty();

            if (i == 0)
            {
                property.type = 11;
            }

            if (i == 1)
            {
                property.type = 12;
            }

            if (i == 2)
            {
                property.type = 16;
            }

            if (i == 3)
            {
                property.type = 17;
            }

            for (int j = 0; j < vo.property.Count; j++)
            {
                if (vo.property[j].type == property.type)
                {
                    property.value = vo.property[j].value;
                }
            }
            
            label.Data = property;

            mGameObj.Add(go);
        }

        mGrid.repositionNow = true;

        // The markers are hidden first, then the first vo.relive are shown. This assumes relive
        // does not exceed mLife.Length, because a larger value indexes past the array.
        for (int i = 0; i < mLife.Length; i++)
        {
            mLife[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < vo.relive; i++)
        {
            mLife[i].gameObject.SetActive(true);
        }

        mLblDesc.text = "[01fd30]本次闯关开始时间：" + vo.break_start_time;

        mLblDesc.MakePixelPerfect();
    }

    #endregion
}
