/*
 * Makes a popup from the RewardPopup control, adds it to PopupManager as modal without closing
 * other popups, and lists the rewards with the goods renderer; the close button destroys it and
 * then runs the stored callback.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Shows the rewards just gained as goods icons under a title; closing it calls onClose.
/// </summary>
public class RewardPopup : MonoBehaviour
{
    /// <summary>
    /// Set by Show for each popup; null means nothing runs after closing.
    /// </summary>
    private EventDelegate.Callback mOnClose;

    public static void Show(IList rewards)
    {
        Show(rewards, null, string.Empty);
    }

    public static void Show(IList rewards, EventDelegate.Callback onClose)
    {
        Show(rewards, onClose, string.Empty);
    }

    /// <summary>
    /// An empty title shows "获得奖励".
    /// </summary>
    public static void Show(IList rewards, EventDelegate.Callback onClose, string title)
    {
        GameObject go = Instantiate(AssetManager.LoadAtControls("RewardPopup")) as GameObject;
        go.name = "RewardPopup";
        PopupManager.AddPopup(go, true, false);
        RewardPopup popup = go.GetComponent<RewardPopup>();
        popup.mOnClose = onClose;
        // Either a null or an empty title falls back to the default caption.
        UnityHelper.GetLabel(go, "Title").text = string.IsNullOrEmpty(title) ? "获得奖励" : title;
        UIListContent list = UnityHelper.Get<UIListContent>(go, "ScrollView/ListContent");
        list.ItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
        list.DataProvider = new ListCollection(rewards);
        EventDelegate.Add(UnityHelper.GetButton(go, "CloseButton").onClick, popup.OnClose);
    }

    private void OnClose()
    {
        // The popup leaves PopupManager's list before the callback runs, so a popup the callback
        // opens is added after its removal.
        PopupManager.RemovePopup(gameObject, true);
        if (mOnClose != null)
        {
            mOnClose();
        }
    }
}
