using System.Collections;
using UnityEngine;

/// <summary>
/// A collection page (图鉴): the collected entries (CollectInfoVO) in a grid, the total stat bonuses
/// of the activated ones, the activated count, the owned count of the activation item, and the alert
/// of the clicked entry. A subclass builds mData and the totals in CreateData and answers the grid's
/// clicks in OnClickActive.
/// </summary>
public abstract class HeroBuffController : UIScriptBehaviour
{
    protected UIListContent mGrid;
    protected ListCollection mListCollection;
    protected BoxCollider mBox;
    protected UIWidget mWidget;
    protected UILabel mLblHaveNum;
    protected HeroBuffAlert mHeroBuffAlert;
    protected Transform mChartDropSearchController;

    // Captions and totals of the six stats: HP, AT, DF, MDF, FAT, FDF.
    protected string[] mArrStr;
    protected string[] mArrStrNum;
    protected int mSumNum;
    protected int mValNum;
    protected int HP;
    protected int AT;
    protected int DF;
    protected int MDF;
    protected int FAT;
    protected int FDF;

    private UILabel[] mLblBuffs;
    private UILabel mLblValNum;

    protected void Init()
    {
        mWidget = UnityHelper.Get<UIWidget>(transform, "ScrollView/Content");
        mBox = UnityHelper.Get<BoxCollider>(transform, "ScrollView/Content");
        mGrid = UnityHelper.Get<UIListContent>(transform, "ScrollView/Content/Grid");
        mGrid.ItemRenderer = AssetManager.LoadAtModule("HeroBuffItemRenderer", "HeroBuff");
        mGrid.eventHandler = OnClickActive;
        mLblHaveNum = UnityHelper.GetLabel(transform, "HaveNum");
        mLblValNum = UnityHelper.GetLabel(transform, "Buff/ValNum");
        mLblBuffs = new UILabel[6];
        for (int i = 0; i < mLblBuffs.Length; i++)
        {
            mLblBuffs[i] = UnityHelper.GetLabel(transform, "Buff/Label" + i);
        }
        mHeroBuffAlert = UnityHelper.Get<HeroBuffAlert>(transform, "HeroBuffAlert");
        mHeroBuffAlert.gameObject.SetActive(false);
        mChartDropSearchController = UnityHelper.Get<Transform>(transform, "ChartDropSearch");
        mChartDropSearchController.gameObject.SetActive(false);
    }

    protected override void CommitData()
    {
        CreateData();
        CreateSumBuff();
        mListCollection = new ListCollection((IList)mData);
        mGrid.DataProvider = mListCollection;
    }

    /// <summary>
    /// Shows the totals: a stat no entry gives (no caption) is hidden; then activated / all.
    /// </summary>
    protected void CreateSumBuff()
    {
        for (int i = 0; i < mLblBuffs.Length; i++)
        {
            mLblBuffs[i].gameObject.SetActive(mArrStr[i] != null);
            mLblBuffs[i].text = mArrStr[i] + mArrStrNum[i];
        }
        mLblValNum.text = mValNum + "/" + mSumNum;
    }

    /// <summary>
    /// Builds mData (the entries), mSumNum, mValNum, the stat captions and totals and the owned count.
    /// </summary>
    protected abstract void CreateData();

    protected abstract void OnClickActive(string type, object data);
}
