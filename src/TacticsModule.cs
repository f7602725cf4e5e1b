using UnityEngine;

/// <summary>
/// The Tactics module as its prefab (Modules/Tactics/TacticsModule) holds it: the frame
/// (TacticsController) on the root, the formation browser (TacticsCheckController) on the Check
/// view, the Sell view hidden and the three tabs one group with Check on. It also gives the
/// module's prefabs what their scripts find already there: the body render's sprite parts, and the
/// strengthen panel's level label holding a number and its preview bar hidden.
/// </summary>
public class TacticsModule : MonoBehaviour
{
    private const int TAB_GROUP = 1;

    private const int BODY_PARTS = 3;

    void Awake()
    {
        GameObject body = AssetManager.LoadAtModule("TacticsBodyRender", "Tactics");
        for (int i = 1; i <= BODY_PARTS; i++)
        {
            UnityHelper.GetSprite(body, "Part" + i);
        }
        GameObject strengthen = AssetManager.LoadAtModule("TacticsStrengthen", "Tactics");
        UnityHelper.GetLabel(strengthen, "Info/Strengthen/Level/Label").text = "1";
        UnityHelper.GetObject(strengthen, "Info/Strengthen/ProgressBarLight").SetActive(false);

        UnityHelper.GetObject(transform, "Check").AddComponent<TacticsCheckController>();
        UnityHelper.GetObject(transform, "Sell").SetActive(false);

        GameObject menu = UnityHelper.GetObject(transform, "Menu");
        UIToggle tabCheck = UnityHelper.Get<UIToggle>(menu, "TabCheck");
        tabCheck.group = TAB_GROUP;
        tabCheck.value = true;
        UnityHelper.Get<UIToggle>(menu, "TabMachine").group = TAB_GROUP;
        UnityHelper.Get<UIToggle>(menu, "TabStone").group = TAB_GROUP;

        gameObject.AddComponent<TacticsController>();
    }
}
