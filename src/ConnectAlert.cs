using UnityEngine;

/// <summary>
/// The one "connecting" overlay: Show opens it (or keeps the open one), Hide closes it.
/// </summary>
public class ConnectAlert : MonoBehaviour
{
    private static GameObject mAlert;

    /// <summary>
    /// retry: the connection is being made again after it was lost.
    /// </summary>
    public static void Show(bool retry)
    {
        if (mAlert == null)
        {
            mAlert = Instantiate(AssetManager.LoadAtControls("ConnectAlert")) as GameObject;
            mAlert.name = "ConnectAlert";
            PopupManager.AddPopup(mAlert, true, false);
        }
        UnityHelper.GetLabel(mAlert, "Label").text = retry ? "正在重新连接..." : "正在连接...";
    }

    public static void Hide()
    {
        if (mAlert != null)
        {
            PopupManager.RemovePopup(mAlert, true);
        }
        mAlert = null;
    }
}
