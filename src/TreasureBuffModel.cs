/*
 * Sends treasure activation requests on socket message 36/5, pushing the caller's request as
 * given. On a successful reply the callback notifies GetActivationTreasureResule, which
 * TreasureBuffController observes, and shows a success label. A failed reply with status 0 shows
 * the server's message instead.
 */
using GameFramework;
using UnityEngine;

public class TreasureBuffModel : Model
{
    private SocketManager mSocketManager;   

    public TreasureBuffModel()
    {
        mSocketManager = SocketManager.GetInstance();

        mSocketManager.RegisterCallback(36, 5, GetActivationTreasureCallback, true);
    }

    void GetActivationTreasureCallback(ASObject response, ASObject request)
    {
        ActionResult data = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(data, false))
        {
            NotifyAnObserver("GetActivationTreasureResule", null);
            LabelAlert.Show("激活成功");
        }
        else if (data.status == 0)
        {
            LabelAlert.Show(data.msg);
        }
    }

    public void DoGetActivationTreasureRequest(ASObject request)
    {
        mSocketManager.PushMessage(36, 5,request);
    }
  }
