using System.Collections;
using UnityEngine;

/// <summary>
/// Shows the rewards of a box before it is claimed: a title, up to two lines of description, the
/// goods icons and a claim button that closes the popup and calls the handler with the rewards.
/// </summary>
public class RewardPreviewPopup : MonoBehaviour
{
    private object mRewards;
    private EventHandler mHandler;

    /// <summary>
    /// descCount: how many of desc and desc2 show; buttonEnabled: whether the claim button takes clicks;
    /// buttonLabel: its text (empty keeps "确定").
    /// </summary>
    public static void Show(object rewards, string title, string desc, string desc2, EventHandler handler, int descCount, bool buttonEnabled, string buttonLabel)
    {
        GameObject go = Instantiate(AssetManager.LoadAtControls("RewardPreviewPopup")) as GameObject;
        go.name = "RewardPreviewPopup";
        PopupManager.AddPopup(go, true, false);
        RewardPreviewPopup popup = go.GetComponent<RewardPreviewPopup>();
        popup.mRewards = rewards;
        popup.mHandler = handler;

        UnityHelper.GetLabel(go, "Title").text = title;
        UILabel desc1Label = UnityHelper.GetLabel(go, "Desc1");
        desc1Label.text = desc;
        desc1Label.gameObject.SetActive(descCount >= 1);
        UILabel desc2Label = UnityHelper.GetLabel(go, "Desc2");
        desc2Label.text = desc2;
        desc2Label.gameObject.SetActive(descCount >= 2);

        UIListContent list = UnityHelper.Get<UIListContent>(go, "ScrollView/ListContent");
        list.ItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
        list.DataProvider = new ListCollection(rewards as IList);

        UIButton button = UnityHelper.GetButton(go, "Button");
        button.isEnabled = buttonEnabled;
        UnityHelper.GetLabel(button, "Label").text = string.IsNullOrEmpty(buttonLabel) ? "确定" : buttonLabel;
        EventDelegate.Add(button.onClick, popup.OnClickButton);
        EventDelegate.Add(UnityHelper.GetButton(go, "CloseButton").onClick, popup.OnClose);
    }

    private void OnClickButton()
    {
        OnClose();
        if (mHandler != null)
        {
            mHandler(mRewards);
        }
    }

    private void OnClose()
    {
        PopupManager.RemovePopup(gameObject, true);
    }
}
