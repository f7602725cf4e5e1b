using UnityEngine;

/// <summary>
/// The recharge popup, opened on one of its tabs: 1 the gold packs, 2 the VIP privileges; its close
/// button closes it.
/// </summary>
public class RechargePopup : MonoBehaviour
{
    public static void Show(int tab)
    {
        GameObject go = Instantiate(AssetManager.LoadAtControls("RechargePopup")) as GameObject;
        go.name = "RechargePopup";
        PopupManager.AddPopup(go, true, false);
        UnityHelper.Get<UIToggle>(go, "Tabs/Tab" + tab).value = true;
        EventDelegate.Add(UnityHelper.GetButton(go, "CloseButton").onClick, go.GetComponent<RechargePopup>().OnClose);
    }

    private void OnClose()
    {
        PopupManager.RemovePopup(gameObject, true);
    }
}
