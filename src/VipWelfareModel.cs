/*
 * Holds VIP welfare state and uses socket messages 25/15 to fetch and 25/16 to claim. A fetch
 * reply stores cold_time as rewardStatus, rebuilds the reward list from the XmlVip row for the
 * user's level and notifies get_vip_welfare_data_success. A claim reply sets rewardStatus to 2,
 * notifies get_vip_welfare_reward_success and shows the rewards in a popup. ShowRewardGet reads
 * the list built by the last fetch, so a claim relies on an earlier fetch.
 */
using System;
using UnityEngine;
using GameFramework;

public class VipWelfareModel : Model
{
    private SocketManager mSocketManager;

    /// <summary>
    /// Each fetch clears the old collection and replaces it with a new one. VipWelfareController
    /// sets the new one as its data provider on every data notification.
    /// </summary>
    public ListCollection vipWelfareRewardCollection;

    public int rewardStatus;

    public VipWelfareModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(25, 15, GetVipWelfareDataCallback, true);
        mSocketManager.RegisterCallback(25, 16, GetVipWelfareRewardCallback, true);
    }

    void GetVipWelfareDataCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response, true))
        {
            // The reply's cold_time field is used as the claim status.
            rewardStatus = result.cold_time;
            VipWelfareReward();
            NotifyAnObserver("get_vip_welfare_data_success", null);
        }
    }

    void GetVipWelfareRewardCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response, false))
        {
            rewardStatus = 2;
            NotifyAnObserver("get_vip_welfare_reward_success", null);
            ShowRewardGet();
        }
        else
        {
            LabelAlert.Show(result.msg);
        }
    }

    public void VipWelfareReward()
    {
        if (vipWelfareRewardCollection != null)
        {
            vipWelfareRewardCollection.Clear();
            vipWelfareRewardCollection = null;
        }
        vipWelfareRewardCollection = new ListCollection();
        string[] arr = null;
        UserValue user = GlobalModel.GetUser();
        XmlVip vip;
        // A vip_lv of 0 or less uses the VIP 1 row.
        if (user.vip_lv <= 0)
        {
            vip = XmlModel.Get<XmlVip>(1);
        }
        else
        {
            vip = XmlModel.Get<XmlVip>(user.vip_lv);
        }

        if (vip != null)
        {
            // VIP_gift holds '|'-separated 'bid,id,num' triples. For example, '1,100,5|2,0,30'
            // gives two ResourceValues, the first with bid 1, id 100 and num 5. A missing row
            // leaves the list empty, and a non-numeric field makes int.Parse throw.
            arr = vip.VIP_gift.Split('|');
        }
        if (arr != null && arr.Length > 0)
        {
            for (int i = 0; i < arr.Length; i++)
            {
               string[] strs = arr[i].Split(',');
               ResourceValue rValue = new ResourceValue();
               rValue.bid = int.Parse(strs[0]);
               rValue.id = int.Parse(strs[1]);
               rValue.num = int.Parse(strs[2]);
               vipWelfareRewardCollection.Add(rValue);
            }
        }
    }

    void ShowRewardGet()
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        // The foreach casts every element to ResourceValue, so the collection must hold only
        // ResourceValue items.
        foreach (ResourceValue item in vipWelfareRewardCollection)
        {
            list.Add(item.ToValueByBID());
        }
        RewardPopup.Show(list);
    }

    public void DoGetVipWelfareData()
    {
        mSocketManager.PushMessage(25, 15, null);
    }

    public void DoGetVipWelfareReward()
    {
        mSocketManager.PushMessage(25, 16, null);
    }
}
