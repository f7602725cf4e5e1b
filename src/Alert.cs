using UnityEngine;

/// <summary>
/// The message box: a popup built from the "Alert" prefab with a message, a title and a yes and a no
/// button. A click closes it and hands the clicked AlertButton to the handler.
/// </summary>
public class Alert : MonoBehaviour
{
    /// <summary>
    /// Single shows the yes button only, Double the yes and the no button.
    /// </summary>
    public enum Style
    {
        Single,
        Double,
    }

    private UILabel mYesLabel;
    private AlertHandler mHandler;

    /// <summary>
    /// A message with one yes button and no handler.
    /// </summary>
    public static Alert Show(string message)
    {
        return Show(message, string.Empty, AlertButton.YES, null, null);
    }

    public static Alert Show(string message, string title, AlertType type, object data)
    {
        return Show(message, title, type, data, null);
    }

    public static Alert Show(string message, string title, AlertType type, object data, AlertHandler handler)
    {
        uint buttons = type == AlertType.YESNO ? AlertButton.YES | AlertButton.NO : AlertButton.YES;
        return Show(message, title, buttons, data, handler);
    }

    public static Alert Show(string message, string title, Style style, object data, AlertHandler handler)
    {
        uint buttons = style == Style.Double ? AlertButton.YES | AlertButton.NO : AlertButton.YES;
        return Show(message, title, buttons, data, handler);
    }

    /// <summary>
    /// buttons holds AlertButtonFlags: YES (or OK) shows the yes button, NO the no button; data is not
    /// used by the box.
    /// </summary>
    public static Alert Show(string message, string title, uint buttons, object data, AlertHandler handler)
    {
        GameObject go = Instantiate(AssetManager.LoadAtControls("Alert")) as GameObject;
        go.name = "Alert";
        PopupManager.AddPopup(go, true, false);
        Alert alert = go.GetComponent<Alert>();
        alert.Init(message, title, buttons, handler);
        return alert;
    }

    /// <summary>
    /// The text of the yes button.
    /// </summary>
    public string LabelYes
    {
        get { return mYesLabel.text; }
        set { mYesLabel.text = value; }
    }

    private void Init(string message, string title, uint buttons, AlertHandler handler)
    {
        mHandler = handler;
        UnityHelper.GetLabel(this, "Message").text = message;
        UnityHelper.GetLabel(this, "Title").text = title;

        UIButton yes = UnityHelper.GetButton(this, "YesButton");
        UIButton no = UnityHelper.GetButton(this, "NoButton");
        mYesLabel = UnityHelper.GetLabel(yes, "Label");
        mYesLabel.text = "确定";
        UnityHelper.GetLabel(no, "Label").text = "取消";
        yes.gameObject.SetActive((buttons & (uint)AlertButtonFlags.YES) != 0);
        no.gameObject.SetActive((buttons & (uint)AlertButtonFlags.NO) != 0);
        EventDelegate.Add(yes.onClick, OnClickYes);
        EventDelegate.Add(no.onClick, OnClickNo);
    }

    private void OnClickYes()
    {
        Close(AlertButton.YES);
    }

    private void OnClickNo()
    {
        Close(AlertButton.NO);
    }

    private void Close(uint detail)
    {
        PopupManager.RemovePopup(gameObject, true);
        if (mHandler != null)
        {
            mHandler(detail);
        }
    }
}
