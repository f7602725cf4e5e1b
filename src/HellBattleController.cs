using UnityEngine;

/// <summary>
/// The root of the "HellBattle" module (天魔战): it asks for the run's status. A run under way
/// (is_break) shows its status panel, HellBattleCopyController; otherwise the entry's BtnBegin
/// starts one, and when the server refuses (no attempt left) buying an attempt is offered. BtnExplain
/// opens the rules, BtnRank the daily ranking; BtnClose goes back to the training hub.
/// </summary>
public class HellBattleController : Controller
{
    /// <summary>
    /// A run has three lives; an entry has at most three stars.
    /// </summary>
    private const int ICONS = 3;

    private HellBattleModel mModel;
    private GameObject mEntry;
    private HellBattleCopyController mCopy;
    private HellBattleExplain mExplain;
    private HellBattleRankController mRank;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<HellBattleModel>();
        mModel.AddObserver("GetHellBattleResult", OnHellBattle);
        mModel.AddObserver("InitBreakHellResult", OnInitBreakHell);
        mModel.AddObserver("InitBreakHellFalseResult", OnInitBreakHellFalse);
        mModel.AddObserver("PreBuyHellResult", OnPreBuyHell);
        mModel.AddObserver("GetHellOrderResult", OnHellOrder);

        mEntry = UnityHelper.GetObject(transform, "Entry");
        mEntry.SetActive(false);
        EventDelegate.Add(UnityHelper.GetButton(mEntry, "BtnBegin").onClick, OnClickBegin);
        EventDelegate.Add(UnityHelper.GetButton(transform, "BtnExplain").onClick, OnClickExplain);
        EventDelegate.Add(UnityHelper.GetButton(transform, "BtnRank").onClick, OnClickRank);
        EventDelegate.Add(UnityHelper.GetButton(transform, "BtnClose").onClick, OnClickClose);

        // The prefabs' icons: the lives of the status panel and the stars of a difficulty entry.
        AddIcons(Load("HellBattleCopyController"), "Border/Label/Grid", "Life");
        AddIcons(Load("HellBattleCopyItemRenderer"), "Label/Grid", "Star");

        mModel.DoGetHellBattleRequest();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetHellBattleResult", OnHellBattle);
            mModel.RemoveObserver("InitBreakHellResult", OnInitBreakHell);
            mModel.RemoveObserver("InitBreakHellFalseResult", OnInitBreakHellFalse);
            mModel.RemoveObserver("PreBuyHellResult", OnPreBuyHell);
            mModel.RemoveObserver("GetHellOrderResult", OnHellOrder);
        }
        base.OnDestroy();
    }

    private static void AddIcons(GameObject prefab, string path, string name)
    {
        for (int i = 0; i < ICONS; i++)
        {
            UnityHelper.GetSprite(prefab, path + "/" + name + i);
        }
    }

    private void OnHellBattle(object data)
    {
        HellBattleVO vo = (HellBattleVO)data;
        if (vo.is_break != 0)
        {
            ShowRun(vo);
        }
        else
        {
            mEntry.SetActive(true);
            if (mCopy != null)
            {
                mCopy.gameObject.SetActive(false);
            }
        }
    }

    private void OnInitBreakHell(object data)
    {
        ShowRun((HellBattleVO)data);
    }

    private void ShowRun(HellBattleVO vo)
    {
        mEntry.SetActive(false);
        mCopy = Open(mCopy, "HellBattleCopyController");
        mCopy.Data = vo;
    }

    private void OnClickBegin()
    {
        mModel.DoInitBreakHellRequest();
    }

    private void OnInitBreakHellFalse(object data)
    {
        mModel.DoPreBuyHellRequest();
    }

    private void OnPreBuyHell(object data)
    {
        GoldBuyWin.Show((HellBattleBuyVO)data, AlertType.YESNO, null, OnBuyHandler);
    }

    private void OnBuyHandler(uint detail)
    {
        if (detail == AlertButton.YES)
        {
            mModel.DoBuyHellResetRequest();
        }
    }

    private void OnClickExplain()
    {
        mExplain = Open(mExplain, "HellBattleExplain");
    }

    private void OnClickRank()
    {
        mModel.DoGetHellOrderRequest();
    }

    private void OnHellOrder(object data)
    {
        mRank = Open(mRank, "HellBattleRankController");
        mRank.Data = data;
    }

    private void OnClickClose()
    {
        ModuleManager.Show("Training");
    }
}
