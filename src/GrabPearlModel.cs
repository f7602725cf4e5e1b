using System.Collections.Generic;

/// <summary>
/// Talks to the server for the guild dragon-orb grab (dest 9): the grab of one orb kind (whether the
/// player may enter, the guilds holding that kind, the hostile guilds and the player's own crew entry),
/// the guild members who can join a grab team, and the grab log. The fight itself goes through
/// BattleTeamModel.
/// </summary>
public class GrabPearlModel : Model
{
    /// <summary>
    /// The orb kind (its item id) the grab shows; 99913 until the server accepts another.
    /// </summary>
    public static int dragon_type = 99913;

    /// <summary>
    /// family_id of the guilds hostile to the player's guild.
    /// </summary>
    public static List<int> hostile_list = new List<int>();

    /// <summary>
    /// The player's own entry, always the first of a grab team.
    /// </summary>
    public static MyCrewInfoValue mine;

    /// <summary>
    /// The guilds holding orbs of kind dragon_type, as the last accepted grab reply gave them.
    /// </summary>
    public List<FamilyDragonInfValue> FamilyList = new List<FamilyDragonInfValue>();

    private SocketManager mSocketManager;

    public GrabPearlModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(9, 30, new SocketCallback(GetGrabDragonInfoCallback), true);
        mSocketManager.RegisterCallback(9, 31, new SocketCallback(GetMyCrewCallback), true);
        mSocketManager.RegisterCallback(9, 32, new SocketCallback(GetGrabLogCallback), true);
    }

    /// <summary>
    /// Asks for the grab of orb kind dragonType; the reply notifies "Get_activity_type" with its
    /// ActionResult, on success and on failure alike (result 1 means the player may enter). On success
    /// it first keeps the kind, the guilds, hostile_list and mine.
    /// </summary>
    public void DoGetGrabDragonInfo(int dragonType)
    {
        ASObject send = new ASObject();
        send["dragon_type"] = dragonType;
        mSocketManager.PushMessage(9, 30, send);
    }

    private void GetGrabDragonInfoCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, ActionResult.Type.LABEL))
        {
            dragon_type = (int)request["dragon_type"];
            FamilyList = ObjectHelper.Get<List<FamilyDragonInfValue>>(response["familyList"]);
            hostile_list = ObjectHelper.Get<List<int>>(response["hostile_list"]);
            mine = ObjectHelper.Get<MyCrewInfoValue>(response["mine"]);
        }
        NotifyAnObserver("Get_activity_type", result);
    }

    /// <summary>
    /// The guild members who can be called into a grab team, notified "Get_my_crew" as a List of
    /// MyCrewInfoValue (the player not among them).
    /// </summary>
    public void DoGetMyCrew()
    {
        mSocketManager.PushMessage(9, 31, null);
    }

    private void GetMyCrewCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            NotifyAnObserver("Get_my_crew", ObjectHelper.Get<List<MyCrewInfoValue>>(response["crewList"]));
        }
    }

    /// <summary>
    /// The guild's grab log, notified "Get_grab_log" as a ListCollection of GrabLogValue.
    /// </summary>
    public void DoGetGrabLog()
    {
        mSocketManager.PushMessage(9, 32, null);
    }

    private void GetGrabLogCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            NotifyAnObserver("Get_grab_log", new ListCollection(ObjectHelper.Get<List<GrabLogValue>>(response["logList"])));
        }
    }
}
