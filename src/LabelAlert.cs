using UnityEngine;

/// <summary>
/// A short text floating over the screen (or over the given parent) that goes away after two seconds.
/// </summary>
public class LabelAlert : MonoBehaviour
{
    private const float DURATION = 2f;

    public static void Show(string text)
    {
        Show(text, null);
    }

    public static void Show(string text, Transform parent)
    {
        GameObject go = Instantiate(AssetManager.LoadAtControls("LabelAlert")) as GameObject;
        go.name = "LabelAlert";
        PopupManager.AddPopup(go, false, false, parent);
        UnityHelper.GetLabel(go, "Label").text = text;
        Destroy(go, DURATION);
    }
}
