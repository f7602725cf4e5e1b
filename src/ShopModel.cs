/// <summary>
/// The shop, as far as login reaches it: the channel SDK reports a payment ("Sdk_Pay") and the
/// game hands its data on to the server for the recharge (41/1 QQ, 41/2 WeChat, 41/3 App Store).
/// </summary>
public class ShopModel : Model
{
    private SocketManager mSocketManager;

    public int ShowType;                    //the tab the Shop module opens on

    public ShopModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(41, 1, RechargeCallback, true);
        mSocketManager.RegisterCallback(41, 2, RechargeCallback, true);
        mSocketManager.RegisterCallback(41, 3, RechargeCallback, true);
    }

    public void DoQQPhoneRecharge(ASObject data)
    {
        mSocketManager.PushMessage(41, 1, data);
    }

    public void DoWeiXinRecharge(ASObject data)
    {
        mSocketManager.PushMessage(41, 2, data);
    }

    public void DoAPPRecharge(ASObject data)
    {
        mSocketManager.PushMessage(41, 3, data);
    }

    private void RechargeCallback(ASObject response, ASObject request)
    {
        ActionResult.Check(response["actionResult"], true);
    }
}
