/*
 * Wraps two socket messages for a cumulative-pay feature. DoGetAccPayListRequest and
 * DoGetAccPayRewardRequest send them. The callbacks registered in the constructor turn the replies
 * into observer notifications. A caller must set Rewards and Index before a reward reply arrives,
 * because the reward callback shows the entry at Index in that list.
 */
using System;
using System.Collections.Generic;

public class AccPayModel : Model
{
    private SocketManager mSocketManager;
    private List<List<ResourceValue>> mRewards;
    private int mIndex;
    
    public List<List<ResourceValue>> Rewards
    {
        get { return mRewards; }
        set { this.mRewards = value; }
    }
    
    public int Index
    {
        get { return mIndex; }
        set { this.mIndex = value; }
    }
    
    public AccPayModel()
    {
        this.mSocketManager = SocketManager.GetInstance();
        this.mSocketManager.RegisterCallback(25, 4, new SocketCallback(OnGetAccPayList), true);
        this.mSocketManager.RegisterCallback(25, 5, new SocketCallback(OnGetAccPayReward), true);
    }
    
    private void OnGetAccPayList(ASObject response, ASObject request)
    {
        if(ActionResult.Check(response["actionResult"], true))
        {
            AccPayVO vo = new AccPayVO();
            vo.pgold = (int)response["pgold"];
            vo.time_str = (string)response["time_str"];
            // The list items are converted from the reply's listvo value, and the whole AccPayVO
            // is sent under GetAccPayListResult.
            vo.listvo = ObjectHelper.Get<List<AccPayRewardVO>>(response["listvo"]);
            NotifyAnObserver("GetAccPayListResult", vo);
        }
    }
    
    //获取充值列表信息
    public void DoGetAccPayListRequest()
    {
        mSocketManager.PushMessage(25, 4, null);
    }
    
    private void OnGetAccPayReward(ASObject response, ASObject request)
    {
        if(ActionResult.Check(response))
        {
            // Index is read when the reply arrives, not when the request was sent, so changing it
            // in between shows another entry.
            List<ResourceValue> reward = Rewards[mIndex];
            RewardPopup.Show(reward, null, string.Empty);
            // The gold value comes from the object passed to DoGetAccPayRewardRequest, so that
            // object must carry an int under this key.
            int gold = (int)request["gold"];
            NotifyAnObserver("GetAccPayRewardResult", gold);
        }
    }
    
    //领取奖励
    public void DoGetAccPayRewardRequest(ASObject obj)
    {
        mSocketManager.PushMessage(25, 5, obj);
    }
}
