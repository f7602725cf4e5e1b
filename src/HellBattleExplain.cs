/*
 * A help popup. Start puts a fixed block of rules text into the description label and wires the
 * close button. Closing plays the button sound and only deactivates the popup, so the same object
 * can be shown again later.
 */
using UnityEngine;

public class HellBattleExplain : UIScriptBehaviour
{
    #region property

    private UIButton mBtnClose;

    private UILabel mLblDesc;

    #endregion

    #region main

    protected override void Start()
    {
        mBtnClose = UnityHelper.Get<UIButton>(transform, "BtnClose");

        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mLblDesc = UnityHelper.GetLabel(transform, "Desc/LabelDesc");

        mLblDesc.text = "1.每天00：00过后将会恢复1次挑战次数，每次开始挑战可获得3次复活机会。\n\n2.闯关失败会消耗1次复活机会，当复活机会用完后，将不能继续闯关，可点击【重置】按钮结束当前闯关。\n\n3.闯关中也可使用重置功能，强制结束本次挑战，返回到入口。\n\n4.每个关卡设有三种难度，闯过越高难度能获得越多的星星。\n\n5.总累计获得的星星越多，每闯过五关，将能够获得越多的奖励。\n\n6.每闯过三关，玩家可使用获得的星星来兑换属性百分比加成。\n\n7.当日最高闯关数全服排名前20位的玩家在次日0点可获得丰厚的奖励；而没有进入前20名的玩家则会在明天的闯关中根据今日的累计星星数获得相应的初始属性加成。\n\n8.玩家达到vip4每日可购买1次挑战次数；玩家达到vip8每日可购买2次挑战次数。";

        mLblDesc.MakePixelPerfect();

        base.Start();
    }

    private void OnClickClose()
    {
        AudioManager.PlayButtonSound();

        gameObject.SetActive(false);        
    }

    #endregion
}
