using UnityEngine;

/// <summary>
/// A gain text (e.g. "获得经验+10") floating over the given parent; it goes away after two seconds.
/// </summary>
public class LabelPopup : MonoBehaviour
{
    private const float DURATION = 2f;

    public static void Show(string text, Transform parent)
    {
        GameObject go = Instantiate(AssetManager.LoadAtControls("LabelPopup")) as GameObject;
        go.name = "LabelPopup";
        PopupManager.AddPopup(go, false, false, parent);
        UnityHelper.GetLabel(go, "Label").text = text;
        Destroy(go, DURATION);
    }
}
