/*
 * A popup showing the daily leaderboard. Start stretches the backdrop to the screen height, sets
 * up the list to use HellBattleRankItemRenderer rows and wires the close button. CommitData takes
 * the raw ASObject reply, fills the list from "hell_list" and shows the player's own rank from
 * "self_order".
 */
using System.Collections.Generic;

public class HellBattleRankController : UIScriptBehaviour
{
    #region property

    private UIButton mBtnClose;

    private UIPanel mPnlReward;

    private UIListContent mListContent;

    private ListCollection mListCollection;

    private UILabel mLblDesc;

    private UILabel mLblName;

    #endregion

    #region main

    protected override void Start()
    {
        UISprite background = UnityHelper.GetSprite(transform, "Background");

        background.height = Config.RealHeight;

        mBtnClose = UnityHelper.Get<UIButton>(transform, "Popup/BtnClose");

        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mPnlReward = UnityHelper.Get<UIPanel>(transform, "Popup/ScrollView");

        mListContent = mPnlReward.GetComponentInChildren<UIListContent>();

        mListContent.ItemRenderer = AssetManager.LoadAtModule("HellBattleRankItemRenderer", "HellBattle");

        mListContent.itemSize = 150;

        mListContent.childrenCount = 6;

        mLblDesc = UnityHelper.GetLabel(transform, "Popup/LabelDesc");

        mLblDesc.text = "[00ff9e]昨日进入排行榜前20的玩家将会获得额外奖励，\n但当日将不会获得初始属性加成奖励";

        mLblDesc.MakePixelPerfect();

        mLblName = UnityHelper.GetLabel(transform, "Popup/LabelName");

        mLblName.text = string.Empty;

        mListCollection = new ListCollection();

        base.Start();
    }

    private void OnClickClose()
    {
        // Closing only deactivates the popup, leaving it ready to be shown again.
        gameObject.SetActive(false);
    }

    protected override void CommitData()
    {
        // mData is the unconverted server reply rather than a typed value object.
        ASObject vo = (ASObject)mData;

        List<HellBattleRankVO> lst = ObjectHelper.Get<List<HellBattleRankVO>>(vo["hell_list"]);
            
        mListCollection.Clear();

        foreach (HellBattleRankVO item in lst)
        {
            mListCollection.Add(item);
        }

        mListContent.DataProvider = mListCollection;

        // The cast assumes "self_order" is a boxed int. Zero or a negative value is shown as not
        // ranked.
        int selfOrder = (int)vo["self_order"];

        if (selfOrder > 0)
        {
            mLblName.text = "您的排名：" + selfOrder;
        }
        else
        {
            mLblName.text = "您的排名：未上榜";
        }

        mLblName.MakePixelPerfect();
    }

    #endregion
}
