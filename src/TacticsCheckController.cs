/*
 * Drives the tactics detail screen: a looping horizontal scroll of tactics bodies, plus a panel
 * that shows either fragment progress with a compose button or an attribute list compared against
 * the active tactic. Start runs InitView, then InitEvent, because the event wiring reads fields
 * that InitView fills. Centering a body assigns its tactic to Data, and CommitData redraws the
 * panels from mData. Model success events arrive through observers added in InitEvent and removed
 * in OnDestroy, and they trigger a redraw with InvalidNow. Sub-windows for description,
 * strengthen, catalog and popup are created from module prefabs and parented under this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class TacticsCheckController: UIScriptBehaviour
{
    /// <summary>
    /// Orders attribute entries by ascending type id so the list keeps a stable order across
    /// redraws.
    /// </summary>
    public class AttributeComparer: IComparer<TacticsAttributeValue>
    {
        public AttributeComparer()
        {

        }

        public int Compare(TacticsAttributeValue valueA, TacticsAttributeValue valueB)
        {
            return valueA.type.CompareTo(valueB.type);
        }
    }

    private GameObject mActiveIcon;

    private GameObject mComposeButton;

    private GameObject mActiveButton;

    private GameObject mStrengthenButton;

    private GameObject mTipsLabel;

    private GameObject mAttribute;

    private UILabel mFragmentNumber;

    private UILabel mName;

    private UIScrollView mScrollView;

    private UIWrapContent mWrapContent;

    private UITacticsCatalog mCatalog;

    private UITacticsPopup mPopup;

    private UIGrid mAttributeGrid;

    private GameObject mAttributePrefab;

    /// <summary>
    /// Created once in InitView and reused by every sort in CommitData.
    /// </summary>
    private AttributeComparer mComparer;

    /// <summary>
    /// The body render last reported as centered; OnComposeSucceed compares its Data to decide
    /// whether to animate it.
    /// </summary>
    private UITacticsBodyRender mSelectRender;

    /// <summary>
    /// Fetched once in InitEvent; it is the cyclic source for the wrap content, and its indices map
    /// to scroll offsets in OnMoveToBody.
    /// </summary>
    private List<TacticsValue> mTactics;

    private TacticsModel mModel;

    private GlobalModel mGlobalModel;

    /// <summary>
    /// Stays true until a centering happens while an active tactic exists, so the first such
    /// centering jumps to the active tactic instead of showing the centered one.
    /// </summary>
    private bool mIsFirst = true;

    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }

    private void InitView()
    {
        mActiveIcon = UnityHelper.GetObject(transform, "Top/ActiveIcon");
        mComposeButton = UnityHelper.GetObject(transform, "Top/Compose");
        mActiveButton = UnityHelper.GetObject(transform, "Top/Active");
        mStrengthenButton = UnityHelper.GetObject(transform, "Top/BtnStrengthen");
        mAttribute = UnityHelper.GetObject(transform, "Bottom/Attribute");
        mTipsLabel = UnityHelper.GetObject(transform, "Bottom/Tips");

        mFragmentNumber = UnityHelper.GetLabel(transform, "Top/FragmentNumber");
        mName = UnityHelper.GetLabel(transform, "Bottom/Name/Label");
        mScrollView = UnityHelper.Get<UIScrollView>(transform, "Center/ScrollView");
        mWrapContent = UnityHelper.Get<UIWrapContent>(mScrollView, "Content");

        mAttributeGrid = UnityHelper.Get<UIGrid>(mAttribute, "ScrollView/Grid");

        mAttributePrefab = AssetManager.LoadAtModule("TacticsAttributeRender", "Tactics");

        mComparer = new AttributeComparer();

        // Only three body renders exist; the wrap content recycles them as the view scrolls, and
        // OnInitBody refills each one with the tactic for its real index.
        for (int t = 0; t < 3; ++t)
        {
            GameObject prefab = AssetManager.LoadAtModule("TacticsBodyRender", "Tactics");
            GameObject o = GameObject.Instantiate(prefab) as GameObject;
            o.transform.parent = mWrapContent.transform;
            o.transform.localScale = Vector3.one;
            o.transform.localPosition = Vector3.zero;
            UITacticsBodyRender r = o.GetComponent<UITacticsBodyRender>();
            r.eventHandler = OnClickBody;
        }
    }

    private void InitEvent()
    {
        // These callbacks drive selection: the wrap content fills recycled bodies, and centering a
        // body selects it.
        mWrapContent.onInitializeItem = OnInitBody;
        UICenterOnChild c = mWrapContent.GetComponent<UICenterOnChild>();
        c.onCenter = OnCenterBody;

        UIButton description = UnityHelper.GetButton(transform, "Top/BtnDescription");
        UIButton strengthen = UnityHelper.GetButton(transform, "Top/BtnStrengthen");
        UIButton catalog = UnityHelper.GetButton(transform, "Top/BtnCatalog/Button");
        UIButton compose = mComposeButton.GetComponent<UIButton>();
        UIButton active = mActiveButton.GetComponent<UIButton>();
        EventDelegate.Add(description.onClick, OnClickDescription);
        EventDelegate.Add(strengthen.onClick, OnClickStrengthen);
        EventDelegate.Add(catalog.onClick, OnClickCatalog);
        EventDelegate.Add(compose.onClick, OnClickCompose);
        EventDelegate.Add(active.onClick, OnClickActive);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mModel = ModelManager.GetModel<TacticsModel>();

        // The list reference is kept as is, so later index lookups depend on the model returning
        // the same instances that events carry.
        mTactics = mModel.GetAllTactics();

        mModel.AddObserver(TacticsEventType.MOVE_TO_BODY, OnMoveToBody);
        mModel.AddObserver(TacticsEventType.COMPOSE_SUCCEED, OnComposeSucceed);
        mModel.AddObserver(TacticsEventType.ACTIVE_SUCCEED, OnOperateSucceed);
        mModel.AddObserver(TacticsEventType.STRENGTHEN_SUCCEED, OnOperateSucceed);
        mModel.AddObserver(TacticsEventType.ABSORB_SUCCEED, OnOperateSucceed);
    }

    /// <summary>
    /// Redraws the panels for the tactic in mData and silently does nothing if mData is not a
    /// TacticsValue or has no formation config. It also records the tactic as the model's
    /// SelectTactics, which the strengthen window reads.
    /// </summary>
    protected override void CommitData()
    {
        TacticsValue t = mData as TacticsValue;
        if (t == null)
        {
            return;
        }

        XmlFormation d = XmlModel.Get<XmlFormation>(t.fid);
        if (d == null)
        {
            return;
        }

        mName.text = d.name;
        mName.color = ColorConfig.GetColor(d.quality);

        mModel.SelectTactics = t;

        mActiveIcon.SetActive(t.is_on == 1);

        mStrengthenButton.SetActive(t.combine == 1);
        mAttribute.SetActive(t.combine == 1);
        mTipsLabel.SetActive(t.combine == 0);
        // A combine value of 0 shows fragment progress and compose, and 1 shows attributes and
        // strengthen; other values leave compose, fragment and active visibility as set by earlier
        // calls.
        if (t.combine == 0)
        {//残章兵法
            mActiveButton.SetActive(false);

            TacticsFragmentValue f = mGlobalModel.GetTacticsFragmentByID(t.fid);
            mFragmentNumber.gameObject.SetActive(true);
            // With no fragment record the count is 0. For example, 3 owned of 5 needed gives "3/5"
            // in the shortfall colour and a disabled compose button; 5 of 5 enables it.
            int num = f == null ? 0 : f.num;
            string color = num >= d.fragment_nums ? "[00ff00]" : "[ff0000]";
            mFragmentNumber.text = "残章数量：" + color + num + "/" + d.fragment_nums;

            mComposeButton.SetActive(true);
            UIButton c = mComposeButton.GetComponent<UIButton>();
            c.isEnabled = num >= d.fragment_nums;
        }
        else
        {//兵法
            mActiveButton.SetActive(t.is_on == 0);

            mFragmentNumber.gameObject.SetActive(false);
            mComposeButton.SetActive(false);

            List<TacticsAttributeValue> attributes = new List<TacticsAttributeValue>();

            Dictionary<int, float> own = TacticsHelper.CalculateAttribute(t);
            // With no active tactic, every attribute is marked change 1. When the selected tactic
            // is the active one, every attribute is marked change 0.
            if (mModel.ActiveTactics == t || mModel.ActiveTactics == null)
            {
                foreach (KeyValuePair<int, float> kvp in own)
                {
                    TacticsAttributeValue a = new TacticsAttributeValue();
                    a.type = kvp.Key;
                    a.value = kvp.Value;
                    a.change = mModel.ActiveTactics == null ? 1 : 0;
                    attributes.Add(a);
                }
            }
            else
            {
                Dictionary<int, float> active = TacticsHelper.CalculateAttribute(mModel.ActiveTactics);

                // Shared keys get change = own minus active after truncating both to int, so own
                // 120.7 against active 100.2 gives 20, and a gap smaller than one can give 0. Keys
                // only in own keep change 1.
                foreach (KeyValuePair<int, float> kvp in own)
                {
                    int change = 1;
                    if (active.ContainsKey(kvp.Key))
                    {
                        int onValue = (int)kvp.Value;
                        int offValue = (int)active[kvp.Key];
                        change = onValue - offValue;
                    }
                    TacticsAttributeValue a = new TacticsAttributeValue();
                    a.type = kvp.Key;
                    a.value = kvp.Value;
                    a.change = change;
                    attributes.Add(a);
                }

                // Attributes the active tactic has but this one lacks are added with value 0 and
                // change -1. For example, own {1:120.7} against active {1:100.2, 2:50} yields type
                // 1 with change 20 and type 2 with value 0 and change -1.
                foreach (KeyValuePair<int, float> kvp in active)
                {
                    if (!own.ContainsKey(kvp.Key))
                    {
                        TacticsAttributeValue a = new TacticsAttributeValue();
                        a.type = kvp.Key;
                        a.value = 0;
                        a.change = -1;
                        attributes.Add(a);
                    }
                }
            }
            attributes.Sort(mComparer);

            int count = 0;
            // Passing true also collects inactive renders, so ones hidden by an earlier redraw are
            // reused before new ones are created.
            UITacticsAttributeRender[] renders = mAttributeGrid.GetComponentsInChildren<UITacticsAttributeRender>(true);
            // After this loop, count is min(renders.Length, attributes.Count), which is the index
            // of the first attribute that still has no render.
            for (int m = 0; m < renders.Length; ++m)
            {
                if (m < attributes.Count)
                {
                    renders[m].gameObject.SetActive(true);
                    renders[m].Data = attributes[m];
                    count = m + 1;
                }
                else
                {
                    renders[m].gameObject.SetActive(false);
                }
            }

            // New renders are parented to the grid, so the next redraw finds and reuses them
            // instead of creating more.
            for (int n = count; n < attributes.Count; n++)
            {
                GameObject o = GameObject.Instantiate(mAttributePrefab) as GameObject;
                o.transform.parent = mAttributeGrid.transform;
                o.transform.localScale = Vector3.one;
                o.transform.localPosition = Vector3.zero;
                UITacticsAttributeRender r = o.GetComponent<UITacticsAttributeRender>();
                r.Data = attributes[n];
            }

            // Asks the grid to lay out again, because children were added or shown and hidden.
            mAttributeGrid.repositionNow = true;
        }
    }

    private void OnDestroy()
    {
        // The guard covers a destroy that happens before InitEvent ran. The removals mirror the
        // five AddObserver calls one for one.
        if (mModel != null)
        {
            mModel.RemoveObserver(TacticsEventType.MOVE_TO_BODY, OnMoveToBody);
            mModel.RemoveObserver(TacticsEventType.COMPOSE_SUCCEED, OnComposeSucceed);
            mModel.RemoveObserver(TacticsEventType.ACTIVE_SUCCEED, OnOperateSucceed);
            mModel.RemoveObserver(TacticsEventType.STRENGTHEN_SUCCEED, OnOperateSucceed);
            mModel.RemoveObserver(TacticsEventType.ABSORB_SUCCEED, OnOperateSucceed);
            mModel = null;
        }
    }

    /// <summary>
    /// Scrolls to the given tactic and selects it. Tactics not found in mTactics are ignored. Item
    /// i sits at x = -itemSize * i; for example, an itemSize of 200 and index 2 target x = -400,
    /// and SpringPanel eases the scroll view there with strength 20.
    /// </summary>
    private void OnMoveToBody(object data)
    {
        TacticsValue tactics = data as TacticsValue;
        int index = mTactics.IndexOf(tactics);
        if (index != -1)
        {
            Vector3 position = mScrollView.transform.localPosition;
            position.x = -mWrapContent.itemSize * index;
            Data = data;
            SpringPanel.Begin(mScrollView.gameObject, position, 20);
        }
    }

    private void OnInitBody(GameObject go, int wrapIndex, int realIndex)
    {
        // realIndex can be negative when scrolling left past the start, and C# % keeps the sign,
        // so the result is shifted into range: with 5 tactics, -1 % 5 = -1, which becomes 4.
        int index = realIndex % mTactics.Count;
        if (index < 0)
        {
            index += mTactics.Count;
        }
        UITacticsBodyRender script = go.GetComponent<UITacticsBodyRender>();
        script.Data = mTactics[index];
    }

    private void OnCenterBody(GameObject go)
    {
        UITacticsBodyRender script = go.GetComponent<UITacticsBodyRender>();
        mSelectRender = script;

        // On the first centering, if an active tactic exists, the view scrolls to it instead of
        // selecting the centered body, and the flag is cleared. With no active tactic, the flag
        // stays set and the centered body is selected.
        if (mIsFirst)
        {
            TacticsValue value = mModel.GetActiveTactics();
            if (value != null)
            {
                mIsFirst = false;
                OnMoveToBody(value);
                return;
            }
        }
        Data = script.Data;
    }

    private void OnClickBody(string type, object data)
    {
        // The popup is created on first use and then reused; later clicks only reactivate it and
        // swap its data.
        if (mPopup == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("TacticsPopup", "Tactics");
            GameObject o = GameObject.Instantiate(prefab) as GameObject;
            o.transform.parent = transform;
            o.transform.localScale = Vector3.one;
            mPopup = o.GetComponent<UITacticsPopup>();
        }
        mPopup.gameObject.SetActive(true);
        mPopup.Data = data;
    }

    private void OnClickDescription()
    {
        // A new description window is instantiated on every click. Its body clicks route back to
        // OnClickBody, so they share the same popup.
        GameObject prefab = AssetManager.LoadAtModule("TacticsDescription", "Tactics");
        GameObject o = GameObject.Instantiate(prefab) as GameObject;
        o.transform.parent = transform;
        o.transform.localScale = Vector3.one;
        UITacticsDescription d = o.GetComponent<UITacticsDescription>();
        d.eventHandler = OnClickBody;
        d.Data = new ListCollection(mTactics);
    }

    private void OnClickStrengthen()
    {
        GameObject prefab = AssetManager.LoadAtModule("TacticsStrengthen", "Tactics");
        GameObject o = GameObject.Instantiate(prefab) as GameObject;
        o.transform.parent = transform;
        o.transform.localScale = Vector3.one;
        UITacticsStrengthen s = o.GetComponent<UITacticsStrengthen>();
        // Uses the SelectTactics that CommitData last stored, not mData directly.
        s.Data = mModel.SelectTactics;
    }

    private void OnClickCatalog()
    {
        // Created once, hidden, and parented under the catalog button; each click refreshes its
        // list and flips its visibility with Toggle.
        if (mCatalog == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("TacticsCatalog", "Tactics");
            GameObject o = GameObject.Instantiate(prefab) as GameObject;
            o.transform.parent = transform.Find("Top/BtnCatalog");
            o.transform.localScale = Vector3.one;
            o.transform.localPosition = Vector3.zero;
            o.SetActive(false);
            mCatalog = o.GetComponent<UITacticsCatalog>();
        }
        mCatalog.Data = new ListCollection(mTactics);
        mCatalog.Toggle();
    }

    private void OnClickCompose()
    {
        TacticsValue t = mData as TacticsValue;
        // Compose is sent with the fragment's item id rather than the tactic id; with no fragment
        // record, nothing is sent.
        TacticsFragmentValue f = mGlobalModel.GetTacticsFragmentByID(t.fid);
        if (f != null)
        {
            mModel.DoCompose(f.item_id);
        }
    }

    private void OnClickActive()
    {
        TacticsValue value = mData as TacticsValue;
        if (value != null)
        {
            mModel.DoActive(value.tid);
        }
    }

    private void OnComposeSucceed(object data)
    {
        TacticsValue value = data as TacticsValue;
        // Animates the body only if the centered render still shows the composed tactic. The
        // redraw happens only while this object is active.
        if (mSelectRender.Data == value)
        {
            mSelectRender.Animate();
        }
        if (gameObject.activeSelf)
        {
            InvalidNow();
        }
    }

    /// <summary>
    /// Shared by the active, strengthen and absorb success events. Each one simply redraws when the
    /// object is active.
    /// </summary>
    private void OnOperateSucceed(object data)
    {
        if (gameObject.activeSelf)
        {
            InvalidNow();
        }
    }
}
