using UnityEngine;

/// <summary>
/// The Tactics module as its prefab (Modules/Tactics/TacticsModule) holds it: the frame
/// (TacticsController) on the root, the formation browser (TacticsCheckController) on the Check
/// view, the stone sockets (TacticsMachineController) on the Machine view, the stone inventory
/// (TacticsStoneController) on the Stone view, the sale (TacticsSellController) on the Sell view,
/// those three hidden and the three tabs one group with Check on. It also gives the module's
/// prefabs what their scripts find already there: the body render's sprite parts, the strengthen
/// panel's level label holding a number and its preview bar hidden, the Machine view's three body
/// renders, six stone slots (Part1..Part6, by minor_type) and tier toggles (Level11..Level51, 11
/// on), and the Stone view's type toggles (Type1..Type6, 1 on).
/// </summary>
public class TacticsModule : MonoBehaviour
{
    private const int TAB_GROUP = 1;

    private const int BODY_PARTS = 3;

    private const int LEVEL_GROUP = 2;

    private const int TYPE_GROUP = 3;

    private const int STONE_TYPES = 6;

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
        GameObject sell = UnityHelper.GetObject(transform, "Sell");
        sell.AddComponent<TacticsSellController>();
        sell.SetActive(false);

        GameObject machine = UnityHelper.GetObject(transform, "Machine");
        GameObject content = UnityHelper.GetObject(machine, "Top/Body/ScrollView/Content");
        for (int i = 0; i < BODY_PARTS; i++)
        {
            GameObject render = Instantiate(body) as GameObject;
            render.transform.parent = content.transform;
            render.transform.localPosition = Vector3.zero;
        }
        for (int type = 1; type <= STONE_TYPES; type++)
        {
            UnityHelper.GetObject(machine, "Bottom/Stone/Part" + type).AddComponent<UITacticsStonePart>();
        }
        for (int suit = 11; suit <= 51; suit += 10)
        {
            UIToggle level = UnityHelper.Get<UIToggle>(machine, "Bottom/Menu/Level" + suit);
            level.group = LEVEL_GROUP;
            level.value = suit == 11;
        }
        machine.AddComponent<TacticsMachineController>();
        machine.SetActive(false);

        GameObject stone = UnityHelper.GetObject(transform, "Stone");
        for (int type = 1; type <= STONE_TYPES; type++)
        {
            UIToggle toggle = UnityHelper.Get<UIToggle>(stone, "Menu/Type" + type);
            toggle.group = TYPE_GROUP;
            toggle.value = type == 1;
        }
        stone.AddComponent<TacticsStoneController>();
        stone.SetActive(false);

        GameObject menu = UnityHelper.GetObject(transform, "Menu");
        UIToggle tabCheck = UnityHelper.Get<UIToggle>(menu, "TabCheck");
        tabCheck.group = TAB_GROUP;
        tabCheck.value = true;
        UnityHelper.Get<UIToggle>(menu, "TabMachine").group = TAB_GROUP;
        UnityHelper.Get<UIToggle>(menu, "TabStone").group = TAB_GROUP;

        gameObject.AddComponent<TacticsController>();
    }
}
