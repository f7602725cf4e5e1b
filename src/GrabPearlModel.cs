/// <summary>
/// Talks to the server for the guild dragon-orb grab (dest 9). So far only the entry check of the
/// guild activity hall: the orb kind asked for, and whether the player may enter.
/// </summary>
public class GrabPearlModel : Model
{
    /// <summary>
    /// The orb kind (its item id) the grab shows; 99913 until the server accepts another.
    /// </summary>
    public static int dragon_type = 99913;

    private SocketManager mSocketManager;

    public GrabPearlModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(9, 30, new SocketCallback(GetGrabGradonInfoCallback), true);
    }

    /// <summary>
    /// Asks for the grab of orb kind dragonType; the reply notifies "Get_activity_type" with its
    /// ActionResult, on success and on failure alike (result 1 means the player may enter).
    /// </summary>
    public void DoGetGrabGradonInfo(int dragonType)
    {
        ASObject send = new ASObject();
        send["dragon_type"] = dragonType;
        mSocketManager.PushMessage(9, 30, send);
    }

    private void GetGrabGradonInfoCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, ActionResult.Type.LABEL))
        {
            dragon_type = (int)request["dragon_type"];
        }
        NotifyAnObserver("Get_activity_type", result);
    }
}
