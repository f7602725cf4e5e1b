using System.Collections.Generic;

/// <summary>
/// Talks to the server for the guild (dest 9): the player's guild, the guild list and applications,
/// founding, members, log, join requests, buildings, donation, temple, shop, storehouse, the
/// guild's dragon orbs and the guild dungeons with their teams and battle logs; each reply is
/// forwarded to observers by notice name.
/// </summary>
public class ArmyGroupModel : Model
{
    /// <summary>
    /// The tab the guild screen opens on (set by screens that jump to it).
    /// </summary>
    public static int ShowType;

    /// <summary>
    /// The guild's dragon orbs (id, num), as the last "Get_dragon_list" reply gave them.
    /// </summary>
    public static List<ResourceValue> dragonList = new List<ResourceValue>();

    /// <summary>
    /// The player's guild, as the last "Get_my_family" reply gave it.
    /// </summary>
    public MyFamilyData MyFamilyData;

    /// <summary>
    /// The founding costs, one per payment type, sent with the guild list.
    /// </summary>
    public BuildSpendValue[] CreateSpend;

    /// <summary>
    /// family_id of the row that loads the next page of the guild list.
    /// </summary>
    public const int MORE_FAMILY_ID = 999999;

    private SocketManager mSocketManager;
    private List<FamilyListValue> mFamilyList = new List<FamilyListValue>();
    private int mPage;
    private int mFuid;

    public ArmyGroupModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(9, 1, new SocketCallback(GetMyFamilyCallback), true);
        mSocketManager.RegisterCallback(9, 2, new SocketCallback(GetFamilyListCallback), true);
        mSocketManager.RegisterCallback(9, 3, new SocketCallback(ApplyFamilyCallback), true);
        mSocketManager.RegisterCallback(9, 4, new SocketCallback(CancelApplyFamilyCallback), true);
        mSocketManager.RegisterCallback(9, 5, new SocketCallback(CreateFamilyCallback), true);
        mSocketManager.RegisterCallback(9, 6, new SocketCallback(OpenFamilyMemberCallback), true);
        mSocketManager.RegisterCallback(9, 7, new SocketCallback(GetFamilyHistoryCallback), true);
        mSocketManager.RegisterCallback(9, 8, new SocketCallback(GetAuditListCallback), true);
        mSocketManager.RegisterCallback(9, 9, new SocketCallback(AuditCallback), true);
        mSocketManager.RegisterCallback(9, 10, new SocketCallback(AuditCallback), true);
        mSocketManager.RegisterCallback(9, 11, new SocketCallback(GetBuildInfoCallback), true);
        mSocketManager.RegisterCallback(9, 12, new SocketCallback(FamilyDayDevoteCallback), true);
        mSocketManager.RegisterCallback(9, 13, new SocketCallback(UpgradeBuildingCallback), true);
        mSocketManager.RegisterCallback(9, 14, new SocketCallback(CallOnTempleCallback), true);
        mSocketManager.RegisterCallback(9, 15, new SocketCallback(GetShopListCallback), true);
        mSocketManager.RegisterCallback(9, 16, new SocketCallback(BuyCallback), true);
        mSocketManager.RegisterCallback(9, 17, new SocketCallback(BuyCallback), true);
        mSocketManager.RegisterCallback(9, 18, new SocketCallback(GetWarehouseCallback), true);
        mSocketManager.RegisterCallback(9, 19, new SocketCallback(GiveItemPlayerCallback), true);
        mSocketManager.RegisterCallback(9, 20, new SocketCallback(GetGiveDataCallback), true);
        mSocketManager.RegisterCallback(9, 21, new SocketCallback(GetDragonListCallback), true);
        mSocketManager.RegisterCallback(9, 22, new SocketCallback(GetManageButtonsCallback), true);
        mSocketManager.RegisterCallback(9, 23, new SocketCallback(GetCopyListCallback), true);
        mSocketManager.RegisterCallback(9, 24, new SocketCallback(GetCopyTeamCallback), true);
        mSocketManager.RegisterCallback(9, 25, new SocketCallback(JoinCopyTeamCallback), true);
        mSocketManager.RegisterCallback(9, 26, new SocketCallback(CopyTeamGoFightCallback), true);
        mSocketManager.RegisterCallback(9, 27, new SocketCallback(GetCopyBattleLogCallback), true);
    }

    #region The player's guild
    public void OnGetMyFamily()
    {
        mSocketManager.PushMessage(9, 1, null);
    }

    private void GetMyFamilyCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            MyFamilyData = ObjectHelper.Get<MyFamilyData>(response["familyData"]);
            NotifyAnObserver("Get_my_family", MyFamilyData);
        }
    }
    #endregion

    #region Guild list, applications and founding
    /// <summary>
    /// The first page of the guild list.
    /// </summary>
    public void OnGetFamilyList()
    {
        ASObject send = new ASObject();
        send["page"] = 1;
        mSocketManager.PushMessage(9, 2, send);
    }

    /// <summary>
    /// The page after the last one shown, added below it.
    /// </summary>
    public void OnGetMoreFamily()
    {
        ASObject send = new ASObject();
        send["page"] = mPage + 1;
        mSocketManager.PushMessage(9, 2, send);
    }

    /// <summary>
    /// Numbers the guilds from 1 and, when the server has more, ends the list with the load-more row.
    /// </summary>
    private void GetFamilyListCallback(ASObject response, ASObject request)
    {
        if (!ActionResult.Check(response["actionResult"], true))
        {
            return;
        }
        mPage = (int)request["page"];
        if (mPage == 1)
        {
            mFamilyList.Clear();
        }
        mFamilyList.RemoveAll(f => f.family_id == MORE_FAMILY_ID);
        mFamilyList.AddRange(ObjectHelper.Get<List<FamilyListValue>>(response["familyList"]));
        for (int i = 0; i < mFamilyList.Count; i++)
        {
            mFamilyList[i].index = i + 1;
        }
        if (response.ContainsKey("have_more") && (int)response["have_more"] == 1)
        {
            FamilyListValue more = new FamilyListValue();
            more.family_id = MORE_FAMILY_ID;
            mFamilyList.Add(more);
        }
        if (response.ContainsKey("spend"))
        {
            CreateSpend = ObjectHelper.Get<List<BuildSpendValue>>(response["spend"]).ToArray();
        }
        NotifyAnObserver("Get_family_list", new ListCollection(mFamilyList));
    }

    public void OnApplyFamily(int familyId)
    {
        ASObject send = new ASObject();
        send["family_id"] = familyId;
        mSocketManager.PushMessage(9, 3, send);
    }

    private void ApplyFamilyCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            SetApply((int)request["family_id"], 1);
        }
    }

    public void OnCancelApplyFamily(int familyId)
    {
        ASObject send = new ASObject();
        send["family_id"] = familyId;
        mSocketManager.PushMessage(9, 4, send);
    }

    private void CancelApplyFamilyCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            SetApply((int)request["family_id"], 0);
        }
    }

    private void SetApply(int familyId, int haveApply)
    {
        FamilyListValue family = mFamilyList.Find(f => f.family_id == familyId);
        if (family != null)
        {
            family.have_apply = haveApply;
        }
        NotifyAnObserver("Get_family_list", new ListCollection(mFamilyList));
    }

    /// <summary>
    /// param: ctype (0 gold, 1 silver) and family_name. On success the player leads the new guild.
    /// </summary>
    public void OnCreateFamily(ASObject param)
    {
        mSocketManager.PushMessage(9, 5, param);
    }

    private void CreateFamilyCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            UserValue user = GlobalModel.GetUser();
            user.family_place = 1;
            user.family_name = (string)request["family_name"];
            NotifyAnObserver("Create_family_succ", null);
        }
    }
    #endregion

    #region Members, log and join requests
    /// <summary>
    /// The roster, notified as a ListCollection of FamilyMemberInfoValue.
    /// </summary>
    public void OnOpenFamilyMember()
    {
        mSocketManager.PushMessage(9, 6, null);
    }

    private void OpenFamilyMemberCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            List<FamilyMemberInfoValue> list = ObjectHelper.Get<List<FamilyMemberInfoValue>>(response["memberList"]);
            NotifyAnObserver("Open_family_member_succ", new ListCollection(list));
        }
    }

    public void OnGetFamilyHistory()
    {
        mSocketManager.PushMessage(9, 7, null);
    }

    private void GetFamilyHistoryCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            List<FamilyHistoryInfoValue> list = ObjectHelper.Get<List<FamilyHistoryInfoValue>>(response["historyList"]);
            NotifyAnObserver("Get_family_history", new ListCollection(list));
        }
    }

    public void OnGetAuditList()
    {
        mSocketManager.PushMessage(9, 8, null);
    }

    private void GetAuditListCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            List<FamilyAuditValue> list = ObjectHelper.Get<List<FamilyAuditValue>>(response["auditList"]);
            NotifyAnObserver("Get_audit_list", new ListCollection(list));
        }
    }

    /// <summary>
    /// param: apply_id (the applicant) and is_batch (0 for this one request).
    /// </summary>
    public void OnAgreeJoinFamily(ASObject param)
    {
        mSocketManager.PushMessage(9, 9, param);
    }

    public void OnRefuseJoinFamily(ASObject param)
    {
        mSocketManager.PushMessage(9, 10, param);
    }

    /// <summary>
    /// Agreeing or refusing: the requests are asked for again.
    /// </summary>
    private void AuditCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            OnGetAuditList();
        }
    }
    #endregion

    #region Buildings, donation and temple
    /// <summary>
    /// The daily donation options, notified as a ListCollection of BuildInfoValue.
    /// </summary>
    public void OnGetBuildInfo()
    {
        mSocketManager.PushMessage(9, 11, null);
    }

    private void GetBuildInfoCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            List<BuildInfoValue> list = ObjectHelper.Get<List<BuildInfoValue>>(response["buildList"]);
            NotifyAnObserver("Get_build_info", new ListCollection(list));
        }
    }

    /// <summary>
    /// Donates with option id; on success the guild is asked for again (building and contribution).
    /// </summary>
    public void OnFamilyDayDevote(int id)
    {
        ASObject send = new ASObject();
        send["id"] = id;
        mSocketManager.PushMessage(9, 12, send);
    }

    private void FamilyDayDevoteCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            OnGetMyFamily();
        }
    }

    public void OnUpgradeBuilding(int tid)
    {
        ASObject send = new ASObject();
        send["tid"] = tid;
        mSocketManager.PushMessage(9, 13, send);
    }

    private void UpgradeBuildingCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            OnGetMyFamily();
        }
    }

    /// <summary>
    /// Worships at the temple of level lv; on success the day's worship is marked done.
    /// </summary>
    public void OnCallOnTemple(int lv)
    {
        ASObject send = new ASObject();
        send["lv"] = lv;
        mSocketManager.PushMessage(9, 14, send);
    }

    private void CallOnTempleCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            MyFamilyData.temple = 1;
            NotifyAnObserver("Call_on_temple_succ", null);
        }
    }
    #endregion

    #region Shop
    /// <summary>
    /// The guild's stock and the personal stock, notified as an ASObject of two ListCollections,
    /// "familyShop" (FamilyShopListValue) and "commonShop" (FamilyShopListCommonValue).
    /// </summary>
    public void OnGetShopList()
    {
        mSocketManager.PushMessage(9, 15, null);
    }

    private void GetShopListCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            ASObject shop = new ASObject();
            shop["familyShop"] = new ListCollection(ObjectHelper.Get<List<FamilyShopListValue>>(response["familyShop"]));
            shop["commonShop"] = new ListCollection(ObjectHelper.Get<List<FamilyShopListCommonValue>>(response["commonShop"]));
            NotifyAnObserver("Get_shop_list", shop);
        }
    }

    /// <summary>
    /// param: item_id and num of the guild's stock.
    /// </summary>
    public void OnBuyFamilyFine(ASObject param)
    {
        ASObject send = new ASObject();
        send["item_id"] = param["item_id"];
        send["num"] = param["num"];
        mSocketManager.PushMessage(9, 16, send);
    }

    /// <summary>
    /// param: item_id, num and nlevel (the shop level it needs) of the personal stock.
    /// </summary>
    public void OnBuyFamilyCommon(ASObject param)
    {
        ASObject send = new ASObject();
        send["item_id"] = param["item_id"];
        send["num"] = param["num"];
        send["nlevel"] = param["nlevel"];
        mSocketManager.PushMessage(9, 17, send);
    }

    /// <summary>
    /// A purchase: the stock is asked for again (limits and counts).
    /// </summary>
    private void BuyCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            OnGetShopList();
        }
    }
    #endregion

    #region Storehouse
    public void OnGetWarehouse()
    {
        mSocketManager.PushMessage(9, 18, null);
    }

    private void GetWarehouseCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            NotifyAnObserver("Get_warehouse", ObjectHelper.Get<FamilyWarehouseValue>(response["warehouse"]));
        }
    }

    /// <summary>
    /// param: to_userid and reward_str ("id:num,id:num"). On success the storehouse is asked for again.
    /// </summary>
    public void OnGiveItemPlayer(ASObject param)
    {
        mSocketManager.PushMessage(9, 19, param);
    }

    private void GiveItemPlayerCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            OnGetWarehouse();
        }
    }

    /// <summary>
    /// The sharing log, notified as a List of AllocationLogValue.
    /// </summary>
    public void OnGetGiveData()
    {
        mSocketManager.PushMessage(9, 20, null);
    }

    private void GetGiveDataCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            NotifyAnObserver("Get_give_data", ObjectHelper.Get<List<AllocationLogValue>>(response["logList"]));
        }
    }
    #endregion

    #region Dragon orbs and management
    public void OnGetDragonList()
    {
        mSocketManager.PushMessage(9, 21, null);
    }

    private void GetDragonListCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            dragonList = ObjectHelper.Get<List<ResourceValue>>(response["dragonList"]);
            NotifyAnObserver("Get_dragon_list", dragonList);
        }
    }

    /// <summary>
    /// The management buttons the player may use, notified as a ListCollection of ManageButtonValue.
    /// </summary>
    public void OnGetManageButtons()
    {
        mSocketManager.PushMessage(9, 22, null);
    }

    private void GetManageButtonsCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            List<ManageButtonValue> list = ObjectHelper.Get<List<ManageButtonValue>>(response["buttonList"]);
            NotifyAnObserver("Get_manage_buttons", new ListCollection(list));
        }
    }
    #endregion

    #region Guild dungeons
    /// <summary>
    /// The guild's dungeons, notified as a ListCollection of FamilyFubenListValue.
    /// </summary>
    public void OnGetCopyList()
    {
        mSocketManager.PushMessage(9, 23, null);
    }

    private void GetCopyListCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            List<FamilyFubenListValue> list = ObjectHelper.Get<List<FamilyFubenListValue>>(response["copyList"]);
            NotifyAnObserver("Get_copy_list", new ListCollection(list));
        }
    }

    /// <summary>
    /// The teams of dungeon fuid, notified as an ASObject of two ListCollections, "bigTeam" (the
    /// teams, FamilyBigTeamValue) and "smallTeam" (the members of the player's team, leader first,
    /// FamilySmallTeamValue; empty outside a team). Later team calls are about this dungeon.
    /// </summary>
    public void OnGetCopyTeam(int fuid)
    {
        mFuid = fuid;
        ASObject send = new ASObject();
        send["fuid"] = fuid;
        mSocketManager.PushMessage(9, 24, send);
    }

    private void GetCopyTeamCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            ASObject team = new ASObject();
            team["bigTeam"] = new ListCollection(ObjectHelper.Get<List<FamilyBigTeamValue>>(response["bigTeamList"]));
            team["smallTeam"] = new ListCollection(ObjectHelper.Get<List<FamilySmallTeamValue>>(response["smallTeamList"]));
            NotifyAnObserver("Get_copy_team", team);
        }
    }

    /// <summary>
    /// Joins team teamId of the dungeon; on success the teams are asked for again.
    /// </summary>
    public void OnJoinCopyTeam(int teamId)
    {
        ASObject send = new ASObject();
        send["fuid"] = mFuid;
        send["team_id"] = teamId;
        mSocketManager.PushMessage(9, 25, send);
    }

    private void JoinCopyTeamCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            OnGetCopyTeam(mFuid);
        }
    }

    /// <summary>
    /// The player's team (they lead it) fights the dungeon; on success its battle log is asked for.
    /// </summary>
    public void OnCopyTeamGoFight()
    {
        ASObject send = new ASObject();
        send["fuid"] = mFuid;
        mSocketManager.PushMessage(9, 26, send);
    }

    private void CopyTeamGoFightCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            OnGetCopyBattleLog((int)request["fuid"]);
        }
    }

    /// <summary>
    /// The fights of the last battle in dungeon fuid, notified as a ListCollection of
    /// CopyBattleTeamFightValue.
    /// </summary>
    public void OnGetCopyBattleLog(int fuid)
    {
        ASObject send = new ASObject();
        send["fuid"] = fuid;
        mSocketManager.PushMessage(9, 27, send);
    }

    private void GetCopyBattleLogCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            List<CopyBattleTeamFightValue> list = ObjectHelper.Get<List<CopyBattleTeamFightValue>>(response["fightList"]);
            NotifyAnObserver("Get_copy_battle_log", new ListCollection(list));
        }
    }
    #endregion
}
