using UnityEngine;

/// <summary>
/// The window answering a friend's mail: Data is the mail; Send raises "Send_new_mail" with the
/// sender as receiver (to_id) and the typed content, then closes.
/// </summary>
public class ReplyWin : MonoBehaviour
{
    public TypeEventHandler eventHandler;

    private MailValue mData;
    private UIInput mInput;

    private void Awake()
    {
        mInput = UnityHelper.Get<UIInput>(transform, "Input");
        EventDelegate.Add(UnityHelper.GetButton(transform, "Send").onClick, OnSend);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Close").onClick, OnClose);
    }

    public object Data
    {
        get { return mData; }
        set
        {
            mData = (MailValue)value;
            UnityHelper.GetLabel(transform, "Name").text = "回复:" + mData.from_name;
            mInput.value = string.Empty;
        }
    }

    private void OnSend()
    {
        AudioManager.PlayButtonSound();
        ASObject request = new ASObject();
        request["to_id"] = mData.from_id;
        request["content"] = mInput.value;
        eventHandler("Send_new_mail", request);
        OnClose();
    }

    private void OnClose()
    {
        gameObject.SetActive(false);
    }
}
