/*
 * Pairs button and row events with requests to ArmyGroupModel, and model notices with list
 * refreshes. Start finds every canvas and list under this transform, hides all windows, and
 * registers the notice handlers before calling Open, so the first reply is not missed. OnDestroy
 * removes the same handlers under the same names. Row and window events all go to OnEvent, which
 * either asks the model for data or switches the shown window. ShowWindow keeps at most one window
 * of mWindows visible, and ShowTab closes any window before switching tabs.
 */
using System;
using UnityEngine;

/// <summary>
/// The guild module. A player without a guild sees the guild list (apply, cancel, load more) and founds
/// one in CreateArmyGroupWin. A member sees the guild's tabs (members, buildings, log, guild list; the
/// first shown is ArmyGroupModel.ShowType) and the windows their rows open: donation, temple, shop,
/// activity hall, management buttons, join requests, storehouse, and the guild dungeons with their
/// explanation, teams and battle standings.
/// </summary>
public class ArmyGroupController : Controller
{
    // Buildings by tid (XmlBpBexp); 200003 is the guild dungeon.
    private const int BUILD_HALL = 200001;
    private const int BUILD_TEMPLE = 200002;
    private const int BUILD_DUNGEON = 200003;
    private const int BUILD_SHOP = 200004;
    private const int BUILD_ACTIVITY = 200005;

    // Management buttons by ctype.
    private const int MANAGE_AUDIT = 1;
    /// <summary>
    /// OnEvent ignores any other ctype that comes from the manage list.
    /// </summary>
    private const int MANAGE_WAREHOUSE = 2;

    // The member tabs, in ShowType order; each tab button is named after its canvas.
    private static readonly string[] TABS = { "MemberCanvas", "BuildCanvas", "LogCanvas", "ListCanvas" };

    private ArmyGroupModel mModel;

    // Without a guild
    private GameObject mApplyCanvas;
    private UIListContent mApplyList;
    private UIButton mCreateBtn;
    private CreateArmyGroupWin mCreateWin;

    // A member's tabs
    private GameObject mFamilyCanvas;
    /// <summary>
    /// Holds one canvas per TABS entry in the same order, so one index serves both arrays.
    /// </summary>
    private GameObject[] mTabs;
    private UIListContent mMemberList;
    private UIListContent mBuildList;
    private UIListContent mLogList;
    private UIListContent mGuildList;

    // A member's windows
    private GameObject[] mWindows;
    private GameObject mDevoteCanvas;
    private UIListContent mDevoteList;
    private ArmyYasukuniWin mYasukuniWin;
    private GameObject mShopCanvas;
    private UIListContent mFamilyShopList;
    private UIListContent mCommonShopList;
    private ArmyActivityWin mActivityWin;
    private GameObject mManageCanvas;
    private UIListContent mManageList;
    private GameObject mAuditCanvas;
    private UIListContent mAuditList;
    private ArmyWarehouse mWarehouse;
    private GameObject mCopyCanvas;
    private UIListContent mCopyList;
    private ArmyCopyExplainWin mExplainWin;
    private GameObject mCopyTeamCanvas;
    private UIListContent mBigTeamList;
    private UIListContent mSmallTeamList;
    private GameObject mStandingsCanvas;
    private UIListContent mStandingsList;

    protected override void Start()
    {
        // Taken before any observer is added. Every handler below is registered on this one model
        // instance.
        mModel = ModelManager.GetModel<ArmyGroupModel>();

        mApplyCanvas = UnityHelper.GetObject(transform, "ApplyCanvas");
        // Every list gets OnEvent as its handler, the same dispatcher the temple and activity
        // windows use.
        mApplyList = GetList("ApplyCanvas/ScrollView/ListContent", "ArmyGroupItemRenderer", OnEvent);
        // The row prefab holds the apply button's caption.
        UnityHelper.GetLabel(mApplyList.ItemRenderer, "ApplyBtn/Label");
        mCreateBtn = UnityHelper.GetButton(transform, "ApplyCanvas/CreateBtn");
        EventDelegate.Add(mCreateBtn.onClick, OnCreate);
        InitCreateWin();

        mFamilyCanvas = UnityHelper.GetObject(transform, "FamilyCanvas");
        // Each TABS name finds both the canvas under FamilyCanvas and the button under Tabs. OnTab
        // maps a click back to an index by the button's name.
        mTabs = new GameObject[TABS.Length];
        for (int i = 0; i < TABS.Length; i++)
        {
            mTabs[i] = UnityHelper.GetObject(mFamilyCanvas, TABS[i]);
            EventDelegate.Add(UnityHelper.GetButton(mFamilyCanvas, "Tabs/" + TABS[i]).onClick, OnTab);
        }
        mMemberList = GetList("FamilyCanvas/MemberCanvas/ScrollView/ListContent", "FamilyMemberItemRenderer", OnEvent);
        mBuildList = GetList("FamilyCanvas/BuildCanvas/ScrollView/ListContent", "ArmyBuildItemRenderer", OnEvent);
        mLogList = GetList("FamilyCanvas/LogCanvas/ScrollView/ListContent", "FamilyDynamicItemRenderer", OnEvent);
        mGuildList = GetList("FamilyCanvas/ListCanvas/ScrollView/ListContent", "ArmyGroupListItemRenderer", OnEvent);

        mDevoteCanvas = UnityHelper.GetObject(transform, "DevoteCanvas");
        mDevoteList = GetList("DevoteCanvas/ScrollView/ListContent", "ArmyBuildCanvasRenderer", OnEvent);
        mYasukuniWin = UnityHelper.Get<ArmyYasukuniWin>(transform, "ArmyYasukuniWin");
        mYasukuniWin.eventHandler = OnEvent;
        mShopCanvas = UnityHelper.GetObject(transform, "ShopCanvas");
        mFamilyShopList = GetList("ShopCanvas/FamilyShop/ListContent", "ArmyShopItemRenderer", OnEvent);
        mCommonShopList = GetList("ShopCanvas/CommonShop/ListContent", "ArmyShopItemRenderer", OnEvent);
        mActivityWin = UnityHelper.Get<ArmyActivityWin>(transform, "ArmyActivityWin");
        mActivityWin.eventHandler = OnEvent;
        mManageCanvas = UnityHelper.GetObject(transform, "ManageCanvas");
        mManageList = GetList("ManageCanvas/ListContent", "ButtonItemRenderer", OnEvent);
        mAuditCanvas = UnityHelper.GetObject(transform, "AuditCanvas");
        mAuditList = GetList("AuditCanvas/ScrollView/ListContent", "FamilyAuditItemRenderer", OnEvent);
        mWarehouse = UnityHelper.Get<ArmyWarehouse>(transform, "ArmyWarehouse");
        mCopyCanvas = UnityHelper.GetObject(transform, "CopyCanvas");
        mCopyList = GetList("CopyCanvas/ScrollView/ListContent", "ArmyCopyItemRenderer", OnEvent);
        mExplainWin = UnityHelper.Get<ArmyCopyExplainWin>(transform, "ArmyCopyExplainWin");
        mCopyTeamCanvas = UnityHelper.GetObject(transform, "CopyTeamCanvas");
        mBigTeamList = GetList("CopyTeamCanvas/BigTeam/ListContent", "ArmyCopyBigTeamItemRenderer", OnEvent);
        mSmallTeamList = GetList("CopyTeamCanvas/SmallTeam/ListContent", "ArmyCopySmallTeamItemRenderer", OnEvent);
        mStandingsCanvas = UnityHelper.GetObject(transform, "StandingsCanvas");
        mStandingsList = GetList("StandingsCanvas/ScrollView/ListContent", "ArmyCopyStandingsItemRenderer", OnEvent);
        // Must hold every window of the member flow. The founding window is kept out of it and is
        // shown or hidden directly.
        mWindows = new GameObject[] { mDevoteCanvas, mYasukuniWin.gameObject, mShopCanvas, mActivityWin.gameObject, mManageCanvas, mAuditCanvas, mWarehouse.gameObject,
            mCopyCanvas, mExplainWin.gameObject, mCopyTeamCanvas, mStandingsCanvas };
        // All windows start hidden. This call needs mWindows filled, so it has to come after the
        // lookups.
        ShowWindow(null);

        // Observers are added before Open so the reply to its request is caught. Each name here
        // has a matching removal in OnDestroy.
        mModel.AddObserver("Get_family_list", OnGetFamilyList);
        mModel.AddObserver("Create_family_succ", OnCreateFamilySucc);
        mModel.AddObserver("Get_my_family", OnGetMyFamily);
        mModel.AddObserver("Open_family_member_succ", OnGetMembers);
        mModel.AddObserver("Get_family_history", OnGetHistory);
        mModel.AddObserver("Get_audit_list", OnGetAuditList);
        mModel.AddObserver("Get_build_info", OnGetBuildInfo);
        mModel.AddObserver("Call_on_temple_succ", OnCallOnTempleSucc);
        mModel.AddObserver("Get_shop_list", OnGetShopList);
        mModel.AddObserver("Get_warehouse", OnGetWarehouse);
        mModel.AddObserver("Get_manage_buttons", OnGetManageButtons);
        mModel.AddObserver("Get_copy_list", OnGetCopyList);
        mModel.AddObserver("Get_copy_team", OnGetCopyTeam);
        mModel.AddObserver("Get_copy_battle_log", OnGetCopyBattleLog);

        base.Start();
        Open();
    }

    protected override void OnDestroy()
    {
        // The null check covers the case where Start never assigned the model.
        if (mModel != null)
        {
            mModel.RemoveObserver("Get_family_list", OnGetFamilyList);
            mModel.RemoveObserver("Create_family_succ", OnCreateFamilySucc);
            mModel.RemoveObserver("Get_my_family", OnGetMyFamily);
            mModel.RemoveObserver("Open_family_member_succ", OnGetMembers);
            mModel.RemoveObserver("Get_family_history", OnGetHistory);
            mModel.RemoveObserver("Get_audit_list", OnGetAuditList);
            mModel.RemoveObserver("Get_build_info", OnGetBuildInfo);
            mModel.RemoveObserver("Call_on_temple_succ", OnCallOnTempleSucc);
            mModel.RemoveObserver("Get_shop_list", OnGetShopList);
            mModel.RemoveObserver("Get_warehouse", OnGetWarehouse);
            mModel.RemoveObserver("Get_manage_buttons", OnGetManageButtons);
            mModel.RemoveObserver("Get_copy_list", OnGetCopyList);
            mModel.RemoveObserver("Get_copy_team", OnGetCopyTeam);
            mModel.RemoveObserver("Get_copy_battle_log", OnGetCopyBattleLog);
        }
        base.OnDestroy();
    }

    /// <summary>
    /// The founding window's prefab holds a cost button, icon and amount label for gold and for silver.
    /// </summary>
    private void InitCreateWin()
    {
        mCreateWin = UnityHelper.Get<CreateArmyGroupWin>(transform, "CreateArmyGroupWin");
        // Indexes 0 and 1 pair ButtonN, IconN and SpendN from the prefab.
        mCreateWin.buttons = new UIButton[2];
        mCreateWin.icons = new UISprite[2];
        mCreateWin.spendLabels = new UILabel[2];
        for (int i = 0; i < 2; i++)
        {
            mCreateWin.buttons[i] = UnityHelper.GetButton(mCreateWin, "Button" + i);
            UnityHelper.GetLabel(mCreateWin.buttons[i], "Label");
            mCreateWin.icons[i] = UnityHelper.GetSprite(mCreateWin, "Icon" + i);
            mCreateWin.spendLabels[i] = UnityHelper.GetLabel(mCreateWin, "Spend" + i);
        }
        // Stays hidden until OnCreate shows it, and OnCreateFamilySucc hides it again.
        mCreateWin.gameObject.SetActive(false);
    }

    /// <summary>
    /// The guild list for a player without a guild, else the player's guild.
    /// </summary>
    private void Open()
    {
        // A family_place above zero counts as being in a guild. The member canvas stays hidden
        // until OnGetMyFamily runs, and that handler uses the hidden state to tell the first reply
        // from later ones.
        bool member = GlobalModel.GetUser().family_place > 0;
        mApplyCanvas.SetActive(!member);
        mFamilyCanvas.SetActive(false);
        if (member)
        {
            mModel.OnGetMyFamily();
        }
        else
        {
            mModel.OnGetFamilyList();
        }
    }

    private void OnCreate()
    {
        AudioManager.PlayButtonSound();
        mCreateWin.gameObject.SetActive(true);
        // The costs come from the model's CreateSpend and are set again each time the window
        // opens.
        mCreateWin.Data = mModel.CreateSpend;
    }

    private void OnTab()
    {
        AudioManager.PlayButtonSound();
        // A button name not found in TABS gives -1, which hides every tab and sends no request.
        ShowTab(Array.IndexOf(TABS, UIButton.current.name));
    }

    private void ShowTab(int index)
    {
        // Switching tabs closes any open window first.
        ShowWindow(null);
        for (int i = 0; i < mTabs.Length; i++)
        {
            mTabs[i].SetActive(i == index);
        }
        switch (index)
        {
            case 0:
                mModel.OnOpenFamilyMember();
                break;
            case 1:
                // The buildings tab sends no request and rebuilds from the model's MyFamilyData.
                // The other three tabs ask the model and are filled by their notices.
                mBuildList.DataProvider = new ListCollection(mModel.MyFamilyData.teachInfo);
                break;
            case 2:
                mModel.OnGetFamilyHistory();
                break;
            case 3:
                mModel.OnGetFamilyList();
                break;
        }
    }

    /// <summary>
    /// Shows the one window (none for null) over the tabs.
    /// </summary>
    private void ShowWindow(GameObject window)
    {
        foreach (GameObject go in mWindows)
        {
            // Every entry must be non-null. Passing a window that is not in the array hides them
            // all.
            go.SetActive(go == window);
        }
    }

    private void OpenBuilding(FamilyTeachInfoValue building)
    {
        // A tid that matches none of the five constants opens nothing. Hall, dungeon and shop show
        // their window at once and are filled when the reply comes. The temple and activity
        // windows receive the building row itself.
        switch (building.tid)
        {
            case BUILD_HALL:
                ShowWindow(mDevoteCanvas);
                mModel.OnGetBuildInfo();
                break;
            case BUILD_TEMPLE:
                ShowWindow(mYasukuniWin.gameObject);
                mYasukuniWin.Data = building;
                break;
            case BUILD_DUNGEON:
                ShowWindow(mCopyCanvas);
                mModel.OnGetCopyList();
                break;
            case BUILD_SHOP:
                ShowWindow(mShopCanvas);
                mModel.OnGetShopList();
                break;
            case BUILD_ACTIVITY:
                ShowWindow(mActivityWin.gameObject);
                mActivityWin.Data = building;
                mModel.OnGetDragonList();
                break;
        }
    }

    private void OnEvent(string type, object data)
    {
        switch (type)
        {
            case "Apply_family":
                // (int) unboxes, so here and in the other int cases data must be a boxed int or an
                // InvalidCastException follows.
                mModel.OnApplyFamily((int)data);
                break;
            case "Cance_apply_family":
                mModel.OnCancelApplyFamily((int)data);
                break;
            case "Get_more_family":
                mModel.OnGetMoreFamily();
                break;
            case "Agreed_to_join_family":
                mModel.OnAgreeJoinFamily(data as ASObject);
                break;
            case "Refused_to_join_family":
                mModel.OnRefuseJoinFamily(data as ASObject);
                break;
            // The player's own row offers the guild affairs; another member's row has nothing here.
            case "Click_military_affairs":
                if ((data as FamilyMemberInfoValue).user_id == GlobalModel.GetUser().id)
                {
                    mModel.OnGetManageButtons();
                }
                break;
            case "Click_manage_button":
                // Audit shows its window before the request is sent. The warehouse waits and is
                // shown by OnGetWarehouse once its data arrives.
                if ((int)data == MANAGE_AUDIT)
                {
                    ShowWindow(mAuditCanvas);
                    mModel.OnGetAuditList();
                }
                else if ((int)data == MANAGE_WAREHOUSE)
                {
                    mModel.OnGetWarehouse();
                }
                break;
            case "Open_building_win":
                OpenBuilding(data as FamilyTeachInfoValue);
                break;
            case "Upgrade_building":
                mModel.OnUpgradeBuilding((data as FamilyTeachInfoValue).tid);
                break;
            case "Family_day_devote":
                mModel.OnFamilyDayDevote((int)data);
                break;
            case "Call_on_temple":
                mModel.OnCallOnTemple((int)data);
                break;
            case "Buy_family_fine":
                mModel.OnBuyFamilyFine(data as ASObject);
                break;
            case "Buy_family_common":
                mModel.OnBuyFamilyCommon(data as ASObject);
                break;
            case "Click_activity_button":
                // Leaves this module's windows as they are and opens the module the row names.
                ModuleManager.Show((data as MoreActivityBtnValue).moduleName);
                break;
            case "Open_copy_team_win":
                ShowWindow(mCopyTeamCanvas);
                mModel.OnGetCopyTeam((data as FamilyFubenListValue).fuid);
                break;
            // The dungeon's reward button explains the dungeon with its troops' heroes, over its list.
            case "Open_copy_reward_win":
                // Shown directly rather than through ShowWindow, so the dungeon list stays open
                // underneath. The next ShowWindow call hides it along with the rest, since it is
                // in mWindows.
                mExplainWin.gameObject.SetActive(true);
                mExplainWin.Data = XmlModel.Get<XmlBpDungeon>((data as FamilyFubenListValue).fuid);
                break;
            case "Join_copy_team":
                mModel.OnJoinCopyTeam((int)data);
                break;
            case "Copy_team_go_fight":
                mModel.OnCopyTeamGoFight();
                break;
        }
    }

    #region Model notices
    private void OnGetFamilyList(object data)
    {
        // One notice feeds two lists: the ListCanvas tab for a member, or the apply list for a
        // player without a guild.
        if (GlobalModel.GetUser().family_place > 0)
        {
            mGuildList.DataProvider = data as ListCollection;
        }
        else
        {
            mApplyList.DataProvider = data as ListCollection;
        }
    }

    private void OnCreateFamilySucc(object data)
    {
        mCreateWin.gameObject.SetActive(false);
        // Open re-reads family_place, so the view switches to the guild only if the user data
        // already shows a place above zero.
        Open();
    }

    /// <summary>
    /// The first reply opens the member tabs; later ones (after a donation or level-up) refresh the
    /// buildings.
    /// </summary>
    private void OnGetMyFamily(object data)
    {
        // The canvas that Open hid marks this as the first reply.
        if (!mFamilyCanvas.activeSelf)
        {
            mFamilyCanvas.SetActive(true);
            // ShowType values from TABS.Length up fall back to tab 0, the members tab.
            ShowTab(ArmyGroupModel.ShowType < TABS.Length ? ArmyGroupModel.ShowType : 0);
        }
        else
        {
            mBuildList.DataProvider = new ListCollection(mModel.MyFamilyData.teachInfo);
        }
    }

    private void OnGetMembers(object data)
    {
        mMemberList.DataProvider = data as ListCollection;
    }

    private void OnGetHistory(object data)
    {
        mLogList.DataProvider = data as ListCollection;
    }

    private void OnGetAuditList(object data)
    {
        mAuditList.DataProvider = data as ListCollection;
    }

    private void OnGetBuildInfo(object data)
    {
        mDevoteList.DataProvider = data as ListCollection;
    }

    private void OnCallOnTempleSucc(object data)
    {
        mYasukuniWin.OverTemple();
    }

    private void OnGetShopList(object data)
    {
        ASObject shop = data as ASObject;
        // The reply must hold both keys, because the Dictionary indexer throws on a missing one. A
        // value that is not a ListCollection leaves that list with null.
        mFamilyShopList.DataProvider = shop["familyShop"] as ListCollection;
        mCommonShopList.DataProvider = shop["commonShop"] as ListCollection;
    }

    private void OnGetWarehouse(object data)
    {
        // The warehouse opens when its data arrives, not on the click, and replaces any other
        // window.
        ShowWindow(mWarehouse.gameObject);
        mWarehouse.Data = data;
    }

    private void OnGetManageButtons(object data)
    {
        ShowWindow(mManageCanvas);
        mManageList.DataProvider = data as ListCollection;
    }

    private void OnGetCopyList(object data)
    {
        mCopyList.DataProvider = data as ListCollection;
    }

    private void OnGetCopyTeam(object data)
    {
        ASObject team = data as ASObject;
        // As with the shop, both keys must be present in the reply.
        mBigTeamList.DataProvider = team["bigTeam"] as ListCollection;
        mSmallTeamList.DataProvider = team["smallTeam"] as ListCollection;
    }

    private void OnGetCopyBattleLog(object data)
    {
        // The standings window opens when its log arrives and replaces any other window.
        ShowWindow(mStandingsCanvas);
        mStandingsList.DataProvider = data as ListCollection;
    }
    #endregion
}
