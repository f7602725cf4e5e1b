/// <summary>
/// Sends a redeem code as socket message 25/11 and reads the reply as an ActionResult. Its msg is
/// shown as a label alert when the check passes, and also when the check fails with status 0.
/// </summary>
public class ActiveNumModel : Model
{
    private SocketManager mSocketManager;

    public ActiveNumModel()
    {
        this.mSocketManager = SocketManager.GetInstance();
        this.mSocketManager.RegisterCallback(25, 11, new SocketCallback(OnGetActiveNum), true);
    }

    private void OnGetActiveNum(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response, false))
        {
            LabelAlert.Show(result.msg, null);
        }
        else
        {
            if (result.status == 0)
            {
                LabelAlert.Show(result.msg, null);
                
            }
        }
    }

    public void DoGetActiveNumRequest(ASObject param)
    {
        mSocketManager.PushMessage(25, 11, param);
    }
}
