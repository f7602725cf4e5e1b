/*
 * Sets up the training menu screen. Awake sizes the background, the shadow and the scroll clip
 * region to the screen height, and wires a list whose rows come from a loaded renderer prefab.
 * Start then fills the list with five fixed names and shows the user info bar. A click arrives in
 * OnTriggerEvent with a name, which is checked against an open-conditions table and the user's
 * level before the module of that name is shown. Awake has to run before Start because
 * InitializeData uses mListContent.
 */
using UnityEngine;


public class TrainingController : MonoBehaviour
{
    public UITexture background;

    public UISprite shadow;

    public UIPanel scrollView;

    private UIListContent mListContent;

    private bool mInvalidMapData = false;

    private GlobalModel mGlobalModel;

    void Awake()
    {
        // The background is never shorter than 960 and is moved down by half the real screen
        // height.
        background.height = Mathf.Max(Config.RealHeight, 960);
        background.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);

        shadow.height = Config.RealHeight;
        shadow.transform.localPosition = new Vector3(0, 0, 0);

        Vector4 region = new Vector4();
        Vector4 clipRegion = scrollView.baseClipRegion;
        region.x = clipRegion.x;
        // The clip window is 922 high at y 461 for a 1136-high screen; for a RealHeight of 960 the
        // 176 missing pixels give y = 461 - 88 = 373 and w = 922 - 176 = 746.
        region.y = 461 - (1136 - Config.RealHeight) / 2;
        region.z = clipRegion.z;
        region.w = 922 - (1136 - Config.RealHeight);
        scrollView.baseClipRegion = region;
        scrollView.transform.localPosition = new Vector3(0, -(Config.RealHeight - 117), 0);

        mListContent = scrollView.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("TrainingItemRenderer", "Training");
        mListContent.eventHandler = OnTriggerEvent;

        NavigationHelper.RemoveFlag("Training");
    }

    void Start()
    {
        InitializeData();
        InitView();
    }

    void Update()
    {
        if (mInvalidMapData)
        {
        }
    }

    void OnDestroy()
    {

    }

    void InitView()
    {
        SubUserInfoController.Show(gameObject.transform, 12, -62);
    }

    void InitializeData()
    {
        ListCollection list = new ListCollection();
        list.Add("Fate");
        list.Add("Ghost");
        list.Add("DaoHeng");
        list.Add("Fighting");
        list.Add("HellBattle");

        // The same strings serve as module names, as keys into XmlOpenConditions and as the row
        // renderer's sprite selector.
        mListContent.DataProvider = list;
        mListContent.InvalidAnimateNow(2);
    }

    void OnTriggerEvent(string type, object data)
    {
        string name = data.ToString();

        XmlOpenConditions condition = XmlModel.Get<XmlOpenConditions>(name);
        // A name with no condition entry opens without a level check. With an entry, a user whose
        // level is below open_point gets point_out and nothing opens. For example, with open_point
        // 20, level 19 is blocked and level 20 passes.
        if (condition != null)
        {
            if (condition.open_point > GlobalModel.GetUser().level)
            {
                LabelAlert.Show(condition.point_out);
                return;
            }
        }

        ModuleManager.Show(name);
    }
}
