/// <summary>
/// The magic duel (斗法) of the activity hall, on command group 51: 1 enter the duel. The hall enters it
/// through this request instead of opening the module by name.
/// </summary>
public class MatchMagicalModel : Model
{
    private SocketManager mSocketManager;

    public MatchMagicalModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(51, 1, CreateMatchMagicalCallback, true);
    }

    public void DoCreateMatchMagicalRequest()
    {
        mSocketManager.PushMessage(51, 1, new ASObject());
    }

    /// <summary>
    /// Once the server has the player in the duel, its screen opens; a refusal shows the message.
    /// </summary>
    private void CreateMatchMagicalCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            ModuleManager.Show("MatchMagical");
        }
    }
}
