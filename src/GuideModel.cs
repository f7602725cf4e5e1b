/// <summary>
/// The beginner's guide: the server keeps the point the player has reached (40/1).
/// </summary>
public class GuideModel : Model
{
    private SocketManager mSocketManager;

    public GuideModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(40, 1, SavePointCallback, true);
    }

    /// <summary>
    /// Saves the guide point; login saves 1001 after a new character, so the guide is skipped.
    /// </summary>
    public void DoSavePoint(int point)
    {
        ASObject parameter = new ASObject();
        parameter["point"] = point;
        mSocketManager.PushMessage(40, 1, parameter);
    }

    private void SavePointCallback(ASObject response, ASObject request)
    {
        ActionResult.Check(response["actionResult"], true);
    }
}
