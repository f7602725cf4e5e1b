using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dragon-orb grab module: the orb kinds as tabs, the guilds holding the shown kind as mountains
/// on pages of nine, the target guild popup (SnatchWin), the grab team window (GrabTeamWin) that starts
/// the fight through BattleTeamModel, and the grab log (SnatchLogWin).
/// </summary>
public class GrabPearlController : Controller
{
    // The orb kinds by item id, one star to seven stars.
    private const int FIRST_PEARL = 99913;
    private const int LAST_PEARL = 99919;

    // The mountains a map page holds (UIGrabPageItemRenderer).
    private const int PAGE_SIZE = 9;

    // The team window's prefab holds three team slots.
    private const int TEAM_SIZE = 3;

    private GrabPearlModel mModel;
    private UIListContent mPearlList;
    private UIListContent mPageList;
    private UIButton mLogBtn;
    private SnatchWin mSnatchWin;
    private GrabTeamWin mGrabTeamWin;
    private SnatchLogWin mSnatchLogWin;

    // The guild the grab team will attack.
    private FamilyDragonInfValue mTarget;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<GrabPearlModel>();

        mPearlList = GetList("PearlCanvas/ListContent", "PearlItemRenderer", OnEvent);
        mPageList = GetList("MapCanvas/ScrollView/ListContent", "GrabPageItemRenderer", OnEvent);
        mLogBtn = UnityHelper.GetButton(transform, "LogBtn");
        EventDelegate.Add(mLogBtn.onClick, OnLog);

        mSnatchWin = UnityHelper.Get<SnatchWin>(transform, "SnatchWin");
        mSnatchWin.eventHandler = OnEvent;
        mSnatchWin.gameObject.SetActive(false);
        mGrabTeamWin = UnityHelper.Get<GrabTeamWin>(transform, "GrabTeamWin");
        mGrabTeamWin.eventHandler = OnEvent;
        for (int i = 0; i < TEAM_SIZE; i++)
        {
            UnityHelper.Get<UIPlayCanvasItemRenderer>(mGrabTeamWin, "Bom/BomCanvas/ScrollView/PlayCanvas/Slot" + i);
        }
        mGrabTeamWin.gameObject.SetActive(false);
        mSnatchLogWin = UnityHelper.Get<SnatchLogWin>(transform, "SnatchLogWin");
        mSnatchLogWin.gameObject.SetActive(false);

        mModel.AddObserver("Get_activity_type", OnGetGrabDragonInfo);
        mModel.AddObserver("Get_my_crew", OnGetMyCrew);
        mModel.AddObserver("Get_grab_log", OnGetGrabLog);

        base.Start();
        mModel.DoGetGrabDragonInfo(GrabPearlModel.dragon_type);
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Get_activity_type", OnGetGrabDragonInfo);
            mModel.RemoveObserver("Get_my_crew", OnGetMyCrew);
            mModel.RemoveObserver("Get_grab_log", OnGetGrabLog);
        }
        base.OnDestroy();
    }

    private void OnLog()
    {
        AudioManager.PlayButtonSound();
        mModel.DoGetGrabLog();
    }

    private void OnEvent(string type, object data)
    {
        switch (type)
        {
            case "Change_grab_gradon_info":
                mModel.DoGetGrabDragonInfo((int)data);
                break;
            case "Open_snatch_win":
                mSnatchWin.gameObject.SetActive(true);
                mSnatchWin.Data = data;
                break;
            case "Open_team_win":
                mTarget = data as FamilyDragonInfValue;
                mModel.DoGetMyCrew();
                break;
            // The team's fight_ids, with the target guild and the orb kind.
            case "Go_play":
                ASObject args = data as ASObject;
                args["family_id"] = mTarget.family_id;
                args["dragon_type"] = GrabPearlModel.dragon_type;
                ModelManager.GetModel<BattleTeamModel>().StartDragonBattle(args);
                break;
        }
    }

    #region Model notices
    /// <summary>
    /// An accepted grab reply shows its orb kind as the selected tab and its guilds on the map.
    /// </summary>
    private void OnGetGrabDragonInfo(object data)
    {
        if (!ActionResult.Check(data))
        {
            return;
        }
        List<PearlToggleValue> pearls = new List<PearlToggleValue>();
        for (int id = FIRST_PEARL; id <= LAST_PEARL; id++)
        {
            PearlToggleValue pearl = new PearlToggleValue();
            pearl.id = id;
            pearl.selected = id == GrabPearlModel.dragon_type ? 1 : 0;
            pearls.Add(pearl);
        }
        mPearlList.DataProvider = new ListCollection(pearls);

        List<FamilyDragonInfValue> families = mModel.FamilyList;
        List<List<FamilyDragonInfValue>> pages = new List<List<FamilyDragonInfValue>>();
        for (int i = 0; i < families.Count; i += PAGE_SIZE)
        {
            pages.Add(families.GetRange(i, Math.Min(PAGE_SIZE, families.Count - i)));
        }
        mPageList.DataProvider = new ListCollection(pages);
    }

    private void OnGetMyCrew(object data)
    {
        mGrabTeamWin.gameObject.SetActive(true);
        mGrabTeamWin.Data = data;
    }

    private void OnGetGrabLog(object data)
    {
        mSnatchLogWin.gameObject.SetActive(true);
        mSnatchLogWin.Data = data;
    }
    #endregion
}
