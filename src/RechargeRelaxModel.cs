/// <summary>
/// Exchanges socket messages for the recharge-reward event in group 25: code 9 opens the event and
/// code 10 claims a day's reward. The constructor registers both callbacks. The open reply is
/// unpacked into a RechargeRelaxValue with its day list and sent to "Open_recharge_relax_succ"
/// observers, while a successful claim notifies "Receive_success" with no payload. Failures show
/// the server message instead of notifying.
/// </summary>
public class RechargeRelaxModel : Model
{
    private SocketManager mSocketManager;

    public RechargeRelaxModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(25, 9, new SocketCallback(OpenRechargeRelaxCallback), true);
        mSocketManager.RegisterCallback(25, 10, new SocketCallback(GetPayGoldGiveRewardCallback), true);
    }

    private void OpenRechargeRelaxCallback(ASObject response, ASObject request)
    {
        // In the open reply the result sits in an actionResult field, while the claim reply below
        // is read as a whole.
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            RechargeRelaxValue reValue = new RechargeRelaxValue();
            // These casts expect curDay and remainingTime as int and listvo as object[] in the
            // reply.
            reValue.curDay = (int)response["curDay"];
            reValue.time_str = (string)response["time_str"];
            reValue.remainingTime = (int)response["remainingTime"];
            object[] listArr = (object[])response["listvo"];
            reValue.listvo = new ListCollection();
            for (int i = 0; i < listArr.Length; i++)
            {
                RechargeRelaxAccListValue item = ObjectHelper.Get<RechargeRelaxAccListValue>(listArr[i]);
                reValue.listvo.Add(item);
            }
            NotifyAnObserver("Open_recharge_relax_succ", reValue);
        }
        else
        {
            Alert.Show(result.msg, string.Empty, (uint)AlertButtonFlags.OK, null, null);
        }
    }

    public void DoOpenRechargeRelax()
    {
        ASObject data = new ASObject();
        mSocketManager.PushMessage(25, 9, data);
    }

    private void GetPayGoldGiveRewardCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (result.result == 1)
        {
            NotifyAnObserver("Receive_success", null);
        }
        else
        {
            LabelAlert.Show(result.msg, null);
        }
    }

    public void DoGetPayGoldGiveReward(int day)
    {
        ASObject data = new ASObject();
        // The controller passes the day of the entry selected at the time of the click.
        data["day"] = day;
        mSocketManager.PushMessage(25, 10, data);
    }
}
