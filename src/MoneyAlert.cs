using UnityEngine;

/// <summary>
/// Tells the player the gold (元宝) is not enough; its close button closes it.
/// </summary>
public class MoneyAlert : MonoBehaviour
{
    public static void Show()
    {
        GameObject go = Instantiate(AssetManager.LoadAtControls("MoneyAlert")) as GameObject;
        go.name = "MoneyAlert";
        PopupManager.AddPopup(go, true, false);
        UnityHelper.GetLabel(go, "Message").text = "元宝不足";
        EventDelegate.Add(UnityHelper.GetButton(go, "CloseButton").onClick, go.GetComponent<MoneyAlert>().OnClose);
    }

    private void OnClose()
    {
        PopupManager.RemovePopup(gameObject, true);
    }
}
