/*
 * Runs a redeem-code popup. Start finds the title, description, input and two buttons under fixed
 * child paths and wires the buttons. The close button destroys the popup's GameObject. The submit
 * button sends the typed code through ActiveNumModel, which shows the server's reply.
 */
using UnityEngine;

public class ActiveNumController : Controller
{
    private UILabel mTittle;

    private UILabel mLblDesc;

    private UIInput mInput;

    private UIButton mBtnClose;

    private UIButton mBtnActiveNum;

    protected override void Start()
    {
        mTittle = UnityHelper.GetLabel(transform, "Popup/Tittle/Label");
        mTittle.text = "礼包兑换";
        mTittle.MakePixelPerfect();

        mLblDesc = UnityHelper.GetLabel(transform, "Popup/LabelDesc");
        mLblDesc.text = "[FF9900]请输入您的礼包兑换码";
        mLblDesc.MakePixelPerfect();

        mInput = UnityHelper.Get<UIInput>(transform, "Popup/Input");
        // The input starts empty each time the popup is built.
        mInput.value = string.Empty;

        mBtnClose = UnityHelper.Get<UIButton>(transform, "Popup/BtnPanel/CloseBtn");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mBtnActiveNum = UnityHelper.GetButton(transform, "Popup/Btn");
        EventDelegate.Add(mBtnActiveNum.onClick, OnClickBtn);
        base.Start();
    }

    private void OnClickClose()
    {
        GameObject.Destroy(gameObject);
    }

    private void OnClickBtn()
    {
        AudioManager.PlayButtonSound();
        ASObject send = new ASObject();
        // The input text is sent as typed, even when empty; nothing is checked before the request.
        send["activeNum"] = mInput.value;

        ActiveNumModel model = ModelManager.GetModel<ActiveNumModel>();
        model.DoGetActiveNumRequest(send);
    }
}
