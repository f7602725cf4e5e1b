using UnityEngine;

/// <summary>
/// Tells the player an item is short (ENDURANCE: endurance); its close button closes it.
/// </summary>
public class ItemAlert : MonoBehaviour
{
    public const int ENDURANCE = 0;

    private static readonly string[] MESSAGES = { "耐力不足" };

    public static void Show(int type)
    {
        GameObject go = Instantiate(AssetManager.LoadAtControls("ItemAlert")) as GameObject;
        go.name = "ItemAlert";
        PopupManager.AddPopup(go, true, false);
        UnityHelper.GetLabel(go, "Message").text = MESSAGES[type];
        EventDelegate.Add(UnityHelper.GetButton(go, "CloseButton").onClick, go.GetComponent<ItemAlert>().OnClose);
    }

    private void OnClose()
    {
        PopupManager.RemovePopup(gameObject, true);
    }
}
