/*
 * Builds the activity list screen. Start sizes the background and scroll clip region from
 * Config.RealHeight, fills the list with six activity keys and routes item clicks to
 * OnTriggerEvent. OnTriggerEvent checks the level needed for the clicked key before opening its
 * module.
 */
using UnityEngine;

public class ActivityController : MonoBehaviour
{
    public UITexture background;
    public UIPanel scrollView;

    private UIListContent mListContent;

    private void Start()
    {
        SubUserInfoController.Show(gameObject.transform, 22, -62);

        // With RealHeight 1136 the background is 1136 high; any height below 960 is raised to 960.
        background.height = Mathf.Max(Config.RealHeight, 1136 - 176);

        Vector4 cr = new Vector4();
        Vector4 tmp = scrollView.baseClipRegion;
        cr.x = tmp.x;
        // Both the centre and the height shrink with the screen. At RealHeight 960, y = 461 - 88 =
        // 373 and w = 922 - 176 = 746.
        cr.y = 461 - (1136 - Config.RealHeight) / 2f;
        cr.z = tmp.z;
        cr.w = 922 - (1136 - Config.RealHeight);
        scrollView.baseClipRegion = cr;

        scrollView.transform.localPosition = new Vector3(0, -(Config.RealHeight - 117), 0);

        mListContent = scrollView.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ActivityItemRenderer","Activity");
        mListContent.eventHandler = OnTriggerEvent;

        InitializeData();
        NavigationHelper.RemoveFlag("Activity"); 
    }

    private void OnDestroy()
    {

    }

    private void InitializeData()
    {
        ListCollection source = new ListCollection();
        source.Add("LockDemonTower");
        source.Add("SnatchTreasure");
        source.Add("Copper");
        source.Add("Explore");
        source.Add("BossBattle");
        source.Add("MatchMagical");

        mListContent.DataProvider = source;
        // The list order is the order added here.
        mListContent.InvalidAnimateNow(2);
    }

    private void OnTriggerEvent(string type, object data)
    {
        string activity = data.ToString();
        XmlOpenConditions xml = XmlModel.Get<XmlOpenConditions>(activity);

        // Keys with no XmlOpenConditions entry are never blocked. Otherwise a user below
        // open_point sees point_out and nothing opens.
        if (xml != null && xml.open_point > GlobalModel.GetUser().level)
        {
            LabelAlert.Show(xml.point_out, null);
            return;
        }

        // MatchMagical asks its model to create a match instead of showing a module of that name.
        if (activity == "MatchMagical")
        {
            MatchMagicalModel model = ModelManager.GetModel<MatchMagicalModel>();
            model.DoCreateMatchMagicalRequest();
            return;
        }

        // Every other key is also the module name that ModuleManager opens.
        ModuleManager.Show(activity);
    }
}
