using UnityEngine;

/// <summary>
/// The alert of one collection entry (CollectInfoVO): its bonus, what activating it costs (need_num
/// of item 12093 and sliver silver) and the activate button, live only while the entry can be
/// activated (activate 1); activated entries (2) show "已激活". The close button hides it.
/// </summary>
public class HeroBuffAlert : UIScriptBehaviour
{
    private UILabel mName;
    private UILabel mBuff;
    private UILabel mNeedNum;
    private UILabel mSilver;
    private UIButton mBtnActivate;
    private UILabel mLblActivate;

    protected override void Start()
    {
        mName = UnityHelper.GetLabel(transform, "Name");
        mBuff = UnityHelper.GetLabel(transform, "Buff");
        mNeedNum = UnityHelper.GetLabel(transform, "NeedNum");
        mSilver = UnityHelper.GetLabel(transform, "Silver");
        mBtnActivate = UnityHelper.GetButton(transform, "ActivateBtn");
        mLblActivate = UnityHelper.GetLabel(mBtnActivate, "Label");
        EventDelegate.Add(mBtnActivate.onClick, OnClickActivate);
        EventDelegate.Add(UnityHelper.GetButton(transform, "CloseBtn").onClick, OnClickClose);
        base.Start();
    }

    protected override void CommitData()
    {
        CollectInfoVO vo = mData as CollectInfoVO;
        if (vo != null)
        {
            mName.text = XmlModel.Get<XmlItemTreasure>(vo.id).name;
            mBuff.text = vo.buff;
            mNeedNum.text = vo.need_num.ToString();
            mSilver.text = vo.sliver.ToString();
            mBtnActivate.isEnabled = vo.activate == 1;
            mLblActivate.text = vo.activate == 2 ? "已激活" : "激活";
        }
    }

    private void OnClickActivate()
    {
        AudioManager.PlayButtonSound();
        ASObject send = new ASObject();
        send["id"] = ((CollectInfoVO)mData).id;
        ModelManager.GetModel<TreasureBuffModel>().DoGetActivationTreasureRequest(send);
    }

    private void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
