/*
 * Lets the player choose how many of one arena exchange item to buy and sends that count to
 * ArenaModel. Setting Data stores the goods and calls InvalidNow. CommitData shows the item name
 * and available number, resets the field to 1 and works out mMax, the largest affordable count.
 * Step buttons shift the field's number, OnChange clamps typed text into 1..mMax, and Confirm
 * parses the field, calls DoExchangeGoods with the goods' exid and closes.
 */
using Snake.Unity3D;
using System;
using System.Linq;
using UnityEngine;

public class ArenaChangeWindowController : UIAutoCommitBehaviour
{   
    private UILabel mNumber;

    private UILabel mName;

    private UIInput mInput;

    /// <summary>
    /// Upper bound used by OnChange; only CommitData sets it, so it stays 0 until data arrives.
    /// </summary>
    private int mMax;

    private ArenaGoodsValue mData;
    private ArenaModel mModel;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<ArenaModel>();

        mNumber = UnityHelper.GetLabel(transform, "Form/Number");
        mName = UnityHelper.GetLabel(transform, "Form/Name");
        mInput = UnityHelper.Get<UIInput>(transform, "Form/Input");

        UIButton mReduce = UnityHelper.GetButton(transform, "Form/Reduce");
        UIButton mReduce10 = UnityHelper.GetButton(transform, "Form/Reduce10");
        UIButton mIncrease = UnityHelper.GetButton(transform, "Form/Increase");
        UIButton mIncrease10 = UnityHelper.GetButton(transform, "Form/Increase10");

        UIButton mConfirm = UnityHelper.GetButton(transform, "Confirm");
        UIButton mCancel = UnityHelper.GetButton(transform, "Cancel");
        UIButton mClose = UnityHelper.GetButton(transform, "Close");

        EventDelegate.Add(mInput.onChange,new EventDelegate.Callback(OnChange));
        EventDelegate.Add(mReduce.onClick,new EventDelegate.Callback(OnReduce));
        EventDelegate.Add(mReduce10.onClick,new EventDelegate.Callback(OnReduce10));
        EventDelegate.Add(mIncrease.onClick,new EventDelegate.Callback(OnIncrease));
        EventDelegate.Add(mIncrease10.onClick,new EventDelegate.Callback(OnIncrease10));
        EventDelegate.Add(mConfirm.onClick, new EventDelegate.Callback(OnConfirm));
        EventDelegate.Add(mCancel.onClick, new EventDelegate.Callback(OnCancel));
        EventDelegate.Add(mClose.onClick, new EventDelegate.Callback(OnClose));

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
         XmlRankingExchange xmlRA = XmlModel.Get<XmlRankingExchange>(mData.exid);
         // Returns before any label changes when the exchange row lists nothing, so the field and
         // mMax keep their earlier values.
         if (xmlRA.exchage_things == string.Empty) return;
         string[] s = xmlRA.exchage_things.Split(',');
         // The second comma-separated field is taken as an XmlItemDirect id.
         XmlItemDirect xmlId = XmlModel.Get<XmlItemDirect>(int.Parse(s[1]));
         mNumber.text = "共可购买 [ffff00]" + mData.num + "[-] 个";
         mName.text = xmlId.name;
         mInput.value = "1";
         // Caps at num when reputation covers all of them, otherwise at what reputation buys: num
         // 10, cost 30, reputation 250 gives 250 < 300, so mMax = 250 / 30 = 8 by integer
         // division.
         if (mData.reputation >= mData.num * xmlRA.exchange_cost)
         {
             mMax = mData.num;
         }
         else
         {
             mMax = mData.reputation / xmlRA.exchange_cost;
         }
        }
    }

    private void OnChange()
    {
        // An empty or non-numeric entry (a cleared field) counts as 0, so it becomes 1.
        int value;
        int.TryParse(mInput.value, out value);
        // With mMax 8, typed 12 becomes 8 and 0 becomes 1; with mMax 0 the result is still 1.
        mInput.value = Mathf.Max(Mathf.Min(value, mMax),1).ToString();
    }

    private void OnReduce()
    {
        // int.Parse throws on non-numeric text, unlike the TryParse in OnChange.
        int value = int.Parse(mInput.value);
        value -= 1;
        mInput.value = value.ToString();
    }

    private void OnReduce10()
    {
        int value = int.Parse(mInput.value);
        value -= 10;
        mInput.value = value.ToString();
    }

    private void OnIncrease()
    {
        int value = int.Parse(mInput.value);
        value += 1;
        mInput.value = value.ToString();
    }

    private void OnIncrease10()
    {
        int value = int.Parse(mInput.value);
        value += 10;
        mInput.value = value.ToString();
    }

    private void OnConfirm()
    {
        // Sends whatever number the field holds at this moment.
        int count = int.Parse(mInput.value);
        mModel.DoExchangeGoods(mData.exid, count);
        OnClose();
    }

    private void OnCancel()
    {
        OnClose();
    }

    private void OnClose() 
    {
        gameObject.SetActive(false);
    } 

    public ArenaGoodsValue Data
    {
        // Write-only; stores the goods and calls InvalidNow from the base class.
        set { mData = value; InvalidNow(); }
    }
}
