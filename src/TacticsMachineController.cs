/*
 * Drives a Unity/NGUI screen that shows a looping carousel of tactics formations in the top half
 * and a six-slot stone suit in the bottom half. Start runs InitView, which finds widgets and
 * subscribes to GlobalModel and TacticsModel notifications, then InitEvent, which wires the
 * carousel, the suit-level toggles, the stone slots and the activate button. Centering a carousel
 * item assigns Data, and CommitData renders the tactic held in mData, while choosing a level
 * toggle redraws the slots through ChangeStoneSuit. Clicks on slots open popups whose string
 * events come back through OnTypeEvent as TacticsModel requests, and the model's success
 * notifications refresh the view. OnDestroy removes every observer added in InitView.
 */
using UnityEngine;

public class TacticsMachineController : UIScriptBehaviour
{
    /// <summary>
    /// User levels needed to unlock the menu toggles Level21, Level31, Level41 and Level51, in that
    /// order; OnUserLevelup advances its index into this array only when a toggle has a Disable
    /// child.
    /// </summary>
    static int[] OPEN_LV = new int[] { 45, 50, 55, 60 };

    UILabel mName;
    UILabel mType;
    UILabel mLevel;
    UIButton mActive;
    UISprite mActiveIcon;
    UILabel mTacticsAttribute;
    UILabel mStoneAttribute;
    UIScrollView mAttScrollView;
    
    UIToggle[] mLevelToggles;
    UITacticsStonePart[] mStoneInsertParts;
    TweenAlpha[] mStoneLight;
    UIToggle mLastSelect;

    UIScrollView mWrapScrollView;
    UIWrapContent mWrapContent;

    UITacticsStonePopup mStonePopup;
    UITacticsStoneIdentify mIdentify;
    UITacticsListPopup mListPopup;
    /// <summary>
    /// Suit number of the selected toggle, parsed from its name; it starts at 0, so the first
    /// toggle selection never matches it and always loads a suit.
    /// </summary>
    int mSelectSuit;
    /// <summary>
    /// Fetched once in InitView; carousel items index into it modulo its count, so the carousel
    /// repeats the list endlessly.
    /// </summary>
    System.Collections.Generic.List<TacticsValue> mTactics;
    /// <summary>
    /// Makes the first centering event jump to the active tactic instead of rendering whichever
    /// item happens to be centered.
    /// </summary>
    bool mIsFirst = true;

    GlobalModel mGlobalModel;
    TacticsModel mModel;
    protected override void Start()
    {
        // InitView must run first because InitEvent uses mStoneInsertParts and mActive, and
        // OnUserLevelup reads mGlobalModel, all assigned there.
        InitView();
        InitEvent();
        OnUserLevelup(null);
        base.Start();
    }

    void InitView()
    {
        // When the real height exceeds 910, Top moves down by half the surplus, e.g. a height of
        // 1010 gives overtop 100 and a 50 unit shift; at 910 or less, Bottom is shrunk to 85%
        // instead.
        int overtop = Config.RealHeight - 910;
        if (overtop > 0)
        {
            GameObject top = UnityHelper.GetObject(transform, "Top");
            top.transform.localPosition -= new Vector3(0, overtop / 2f, 0);
        }
        else
        {
            GameObject bottom = UnityHelper.GetObject(transform, "Bottom");
            bottom.transform.localScale = new Vector3 (0.85f,0.85f, 1);
        }

        mName = UnityHelper.GetLabel(transform, "Top/Attribute/Name");
        mType = UnityHelper.GetLabel(transform, "Top/Attribute/Type");
        mLevel = UnityHelper.GetLabel(transform, "Top/Attribute/Level");
        mAttScrollView = UnityHelper.Get<UIScrollView>(transform, "Top/Attribute/ScrollView");
        mTacticsAttribute = UnityHelper.GetLabel(mAttScrollView, "Label");
        mActive = UnityHelper.GetButton(transform, "Top/Body/Active");
        mActiveIcon = UnityHelper.GetSprite(transform, "Top/Body/ActiveIcon");
        mStoneAttribute = UnityHelper.GetLabel(transform, "Bottom/Attribute/Label");
        GameObject stone = UnityHelper.GetObject(transform, "Bottom/Stone");
        mStoneInsertParts = stone.GetComponentsInChildren<UITacticsStonePart>();
        // Six glow tweens, Light1 to Light6, hidden at start; OnInsertSucceed flashes the one at
        // the inserted stone's minor_type minus one.
        mStoneLight = new TweenAlpha[6];
        for (int i = 1; i <= 6; i++)
        {
            mStoneLight[i - 1] = UnityHelper.Get<TweenAlpha>(transform, "Bottom/Stone/Light" + i);
            mStoneLight[i - 1].gameObject.SetActive(false);
        }

        // These subscriptions outlive the view unless OnDestroy removes them, so any observer
        // added here also needs a removal there.
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UserLevelup", OnUserLevelup);

        mModel = ModelManager.GetModel<TacticsModel>();
        mModel.AddObserver("ActiveSucceed", OnActiveSucceed);
        mModel.AddObserver("InsertSucceed", OnInsertSucceed);
        mModel.AddObserver("IdentifySucceed", OnIdentifySucceed);

        mTactics = mModel.GetAllCombineTactics();
    }

    void InitEvent()
    {
        mWrapScrollView = UnityHelper.Get<UIScrollView>(transform, "Top/Body/ScrollView");
        mWrapContent = UnityHelper.Get<UIWrapContent>(transform, "Top/Body/ScrollView/Content");
        // The wrap content reuses a few item objects and passes each one a realIndex that can grow
        // without bound in either direction; OnInitBody maps it onto mTactics.
        mWrapContent.onInitializeItem = OnInitBody;
        UICenterOnChild coc = mWrapContent.GetComponent<UICenterOnChild>();
        coc.onCenter = OnCenterBody;
        GameObject menu = UnityHelper.GetObject(transform, "Bottom/Menu");
        // Toggle names are expected to be "Level" followed by the suit number, which
        // OnToggleChange parses.
        mLevelToggles = menu.GetComponentsInChildren<UIToggle>();
        for (int i = 0; i < mLevelToggles.Length; i++)
        {
            EventDelegate.Add(mLevelToggles[i].onChange, OnToggleChange);
        }
        for (int i = 0; i < mStoneInsertParts.Length; i++)
        {
            UIEventListener.Get(mStoneInsertParts[i].gameObject).onClick = OnClickInsertStone;
        }
        EventDelegate.Add(mActive.onClick, OnClickActive);
    }

    protected override  void CommitData()
    {
        // Nothing is drawn when mData is not a TacticsValue or its formation has no XmlFormation
        // entry.
        TacticsValue value = mData as TacticsValue;
        if (value != null)
        {
            XmlFormation xml = XmlModel.Get<XmlFormation>(value.fid);
            if (xml == null)
            {
                return;
            }
            mName.text = xml.name;
            mName.color = ColorConfig.GetColor(xml.quality);
            mType.text = xml.formation_type;
            mLevel.text = "+" + value.level;

            string attText = string.Empty;
            // formation_att is a comma list of "level:key" pairs; pairs without a colon or with an
            // unknown key are skipped, e.g. "3:101,5:102" at level 4 shows the first bonus in
            // yellow and the second in grey.
            string[] atts = xml.formation_att.Split(',');
            for (int i = 0; i < atts.Length ; i++)
            {
                string[] keyValue = atts[i].Split(':');
                if (keyValue.Length < 2)
                {
                    continue;
                }
                XmlFormationAdd add = XmlModel.Get<XmlFormationAdd>(keyValue[1]);
                if (add == null)
                {
                    continue;
                }
                // A blank line goes between bonuses only, so the text neither starts nor ends with
                // one.
                if (attText != string.Empty)
                {
                    attText += "\n\n";
                }
                string color = "[aaaaaa]";
                if (value.level >= int.Parse(keyValue[0]))
                {
                    color = "[ffff00]";
                }
                attText += ColorConfig.FormatText("(" + keyValue[0] + "级) " + add.info, color);
            }
            mTacticsAttribute.text = attText;
            mAttScrollView.ResetPosition();

            // The button shows for is_on 0 and the icon for is_on 1; any other value hides both.
            mActive.gameObject.SetActive(value.is_on == 0);
            mActiveIcon.gameObject.SetActive(value.is_on == 1);
        }
    }

    void ChangeStoneSuit(int suit)
    {
		// Each "|" tier in suit must hold at least three comma parts, the first being how many
		// stones the tier needs, and it pairs with the suit_desc entry at the same position; tiers
		// lacking either are skipped.
		XmlFushiSet xml = XmlModel.Get<XmlFushiSet>(suit);
        if (xml != null)
        {
            //设置属性
            System.Collections.Generic.List<StoneValue> stones = mGlobalModel.GetStoneBySuit(suit);
            string[] suitlevels = xml.suit.Split('|');
            string[] suitdescs = xml.suit_desc.Split('|');
            int highest = 0;
            string attText = string.Empty;
            for (int i = 0; i < suitlevels.Length; i++)
            {
                string[] needAndKey = suitlevels[i].Split(',');
                if (needAndKey.Length < 3)
                {
                    continue;
                }
                if (i >= suitdescs.Length)
                {
                    continue;
                }
                if (attText != string.Empty)
                {
                    attText += "\n";
                }
                int levelnum = int.Parse(needAndKey[0]);
                // A tier is met when the suit holds at least its needed count, and highest keeps
                // the need of the last met tier, e.g. tiers needing 2, 4 and 6 with 4 stones
                // colour the first two green and set highest to 4.
                if (levelnum <= stones.Count)
                {
                    highest = levelnum;
                    attText += "[00ff00]" + suitdescs[i] + "[-]";
                }
                else
                {
                    attText += suitdescs[i];
                }
            }
            mStoneAttribute.text = attText;

            //设置符文
            for (int i = 0; i < mStoneInsertParts.Length; i++)
            {
                // Every slot is cleared before refilling, so a slot with no stone stays nearly
                // transparent with a null value, which makes a click on it open the list popup
                // instead of the stone popup.
                mStoneInsertParts[i].icon.alpha = 0.005f;
                mStoneInsertParts[i].value = null;
            }
            for (int i = 0; i < stones.Count; i++)
            {
                XmlFushi xmlValue = XmlModel.Get<XmlFushi>(stones[i].item_id);
                if (xmlValue == null)
                {
                    continue;
                }
                // minor_type is a 1-based slot number; values outside the slot array are ignored,
                // and the first highest stones in list order get the "a" variant of their icon.
                int index = xmlValue.minor_type - 1;
                if (index >= 0 && index < mStoneInsertParts.Length)
                {
                    mStoneInsertParts[index].icon.alpha = 1f;
                    string head = (i < highest) ? xmlValue.head_icon + "a" : xmlValue.head_icon;
                    mStoneInsertParts[index].icon.spriteName = head;
                    mStoneInsertParts[index].value = stones[i];
                }
            }
        }
    }

    /// <summary>
    /// 将选择位置移到已开启的战术阵法
    /// </summary>
    void MoveToActive()
    {
        // If the active tactic is not in mTactics, nothing moves; otherwise the panel springs to x
        // = -itemSize × index - 160, e.g. item size 200 and index 2 give -560.
        TacticsValue active = mModel.GetActiveTactics();
        int index = mTactics.IndexOf(active);
        if (index != -1)
        {
            Vector3 local = mWrapScrollView.transform.localPosition;
            local.x = -mWrapContent.itemSize * index - 160;
            Data = active;
            SpringPanel.Begin(mWrapScrollView.gameObject, local, 20);
        }
    }

    void ShowListPopup(ListCollection data)
    {
        // A new popup instance is created on every call, parented under this view and reporting
        // its events to OnTypeEvent.
        GameObject listPopup = AssetManager.LoadAtModule("TacticsListPopup", "Tactics");
        GameObject listInstance = Instantiate(listPopup) as GameObject;
        listInstance.transform.parent = transform;
        listInstance.transform.localScale = Vector3.one;
        listInstance.transform.localPosition = Vector3.zero;
        mListPopup = listInstance.GetComponent<UITacticsListPopup>();
        mListPopup.type = UITacticsListPopup.Type.Stone1;
        mListPopup.handler = OnTypeEvent;
        mListPopup.Data = data;
    }

    void CloseListPopup()
    {
        // Clearing the reference after Destroy makes a second call do nothing.
        if (mListPopup != null)
        {
            Destroy(mListPopup.gameObject);
            mListPopup = null;
        }
    }

    void ShowIdentify(StoneValue value)
    {
        // mIdentify is kept so OnIdentifySucceed can refresh this popup when the model reports
        // success.
        GameObject listPopup = AssetManager.LoadAtModule("TacticsStoneIdentify", "Tactics");
        GameObject listInstance = Instantiate(listPopup) as GameObject;
        listInstance.transform.parent = transform;
        listInstance.transform.localScale = Vector3.one;
        mIdentify = listInstance.GetComponent<UITacticsStoneIdentify>();
        mIdentify.handler = OnIdentifyStone;
        mIdentify.Data = value;
    }


    void OnDestroy()
    {
        // The null checks let OnDestroy run even if InitView never assigned the models.
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UserLevelup", OnUserLevelup);
            mGlobalModel = null;
        }
        if (mModel != null)
        {
            mModel.RemoveObserver("ActiveSucceed", OnActiveSucceed);
            mModel.RemoveObserver("InsertSucceed", OnInsertSucceed);
            mModel.RemoveObserver("IdentifySucceed", OnIdentifySucceed);
            mModel = null;
        }
    }

    void OnUserLevelup(object data)
    {
        int index = 0;
        // Visits Level21, 31, 41 and 51, e.g. at user level 52 the first two unlock while the last
        // two keep their Disable overlay and lose their collider, which blocks clicks.
        for (int i = 21; i <= 51; i += 10)
        {
            string path = "Bottom/Menu/Level" + i;
            BoxCollider collider = UnityHelper.Get<BoxCollider>(transform, path);
            GameObject disable = UnityHelper.GetObject(collider, "Disable");
            if (disable != null)
            {
                bool bActive = mGlobalModel.User.level >= OPEN_LV[index];
                disable.SetActive(!bActive);
                collider.enabled = bActive;
                index++;
            }
        }
    }

    void OnInitBody(GameObject go, int wrapIndex, int realIndex)
    {
        if (mTactics.Count == 0)
        {
            return;
        }

        // C# % keeps the sign of realIndex, so negatives are shifted up, e.g. -1 with five tactics
        // gives -1 then 4.
        int tacticsIndex = realIndex % mTactics.Count;
        if (tacticsIndex < 0)
        {
            tacticsIndex += mTactics.Count;
        }
        UITacticsBodyRender render = go.GetComponent<UITacticsBodyRender>();
        render.Data = mTactics[tacticsIndex];
    }

    void OnCenterBody(GameObject go)
    {
        if (mIsFirst)
        {
            mIsFirst = false;
            MoveToActive();
            return;
        }

        UITacticsBodyRender render = go.GetComponent<UITacticsBodyRender>();
        TacticsValue tactics = render.Data as TacticsValue;
        // Data is reassigned when the centered tactic differs from the shown one or its is_on no
        // longer matches the icon, e.g. after activation changes the centered tactic's state.
        bool isLightActive = mActiveIcon.gameObject.activeSelf && tactics.is_on == 0;
        bool isLightInactive = !mActiveIcon.gameObject.activeSelf && tactics.is_on == 1;
        if (mData != render.Data || isLightActive || isLightInactive)
        {
            Data = render.Data;
        }
    }

    void OnToggleChange()
    {
        UIToggle toggle = UIToggle.current;
        if (toggle.value)
        {
            // A toggle named "Level31" gives suit 31; re-selecting the current suit does nothing.
            int level = int.Parse(toggle.name.Replace("Level", string.Empty));
            if (mSelectSuit == level)
            {
                return;
            }
            // Suits above 20 need the suit ten lower to hold six stones; otherwise an alert shows
            // and the toggle at mSelectSuit / 10 - 1 is switched back on, e.g. index 1 when suit
            // 21 was selected.
            if (level > 20)
            {
                int index = (mSelectSuit / 10) - 1;
                System.Collections.Generic.List<StoneValue> stones = mGlobalModel.GetStoneBySuit(level - 10);
                if (stones.Count < 6 && index < mLevelToggles.Length)
                {
                    LabelAlert.Show("需要镶嵌满上一重符石", null);
                    mLevelToggles[index].value = true;
                    return;
                }
            }
            ChangeStoneSuit(level);
            // Set only after ChangeStoneSuit, so a rejected toggle leaves the previous suit
            // selected.
            mSelectSuit = level;
        }
    }

    void OnClickInsertStone(GameObject go)
    {
        UITacticsStonePart part = go.GetComponent<UITacticsStonePart>();
        if (part == null)
        {
            return;
        }
        if (part.value != null)
        {
            // The stone popup is created once and then reused by toggling its active state.
            if (mStonePopup == null)
            {
                GameObject prefab = AssetManager.LoadAtModule("TacticsStonePopup", "Tactics");
                GameObject instance = Instantiate(prefab) as GameObject;
                instance.transform.parent = transform;
                instance.transform.localScale = Vector3.one;
                mStonePopup = instance.GetComponent<UITacticsStonePopup>();
            }
            mStonePopup.gameObject.SetActive(true);
            mStonePopup.Data = part.value;
            mStonePopup.handler = OnTypeEvent;
        }
        else
        {
            // The slot's type number is whatever follows the first four characters of its name,
            // and the list shows stones of that type for the selected suit.
            int typeNum = int.Parse(part.name.Remove(0, 4));
            ListCollection list = mModel.GetStoneByTypeSuit(typeNum, mSelectSuit);
            ShowListPopup(list);
        }
    }

    void OnTypeEvent(string type, object data)
    {
        // Popups report actions as strings; the two Show branches hide the stone popup after
        // opening the next one, while ClosePopup closes only the list popup.
        if (type == "DoInsertStone")
        {
            OnInsertStone(data);
        }
        else if (type == "ShowListPopup")
        {
            StoneValue value = data as StoneValue;
            XmlFushi xmlValue = XmlModel.Get<XmlFushi>(value.item_id);
            // The list is built from the clicked stone's own minor_type and suit rather than from
            // mSelectSuit.
            ListCollection list = mModel.GetStoneByTypeSuit(xmlValue.minor_type, xmlValue.suit);
            ShowListPopup(list);
            mStonePopup.gameObject.SetActive(false);
        }
        else if(type == "ShowIdentifyStone")
        {
            ShowIdentify(data as StoneValue);
            mStonePopup.gameObject.SetActive(false);
        }
        else if (type == "ClosePopup")
        {
            CloseListPopup();
        }
    }

    void OnClickActive()
    {
        TacticsValue value = mData as TacticsValue;
        if (value != null)
        {
            // Only sends the request; the screen updates when the model raises ActiveSucceed.
            mModel.DoActive(value.tid);
        }
    }

    void OnInsertStone(object data)
    {
        StoneValue value = data as StoneValue;
        // The stone always goes into the suit that is currently selected.
        mModel.DoInsertStone(mSelectSuit, value.etid);
    }

    void OnIdentifyStone(object data)
    {
        StoneValue value = data as StoneValue;
        mModel.DoIdentifyStone(value.etid);
    }

    void OnActiveSucceed(object data)
    {
        // InvalidNow is skipped while this GameObject is inactive.
        if (gameObject.activeSelf)
        {
            InvalidNow();
        }
    }

    void OnInsertSucceed(object data)
    {
        StoneValue value = data as StoneValue;
        if (value != null)
        {
            XmlFushi xmlValue = XmlModel.Get<XmlFushi>(value.item_id);
            // Flashes the glow for the inserted stone's slot and hides it again after two seconds,
            // then closes the list and redraws the selected suit.
            if (xmlValue.minor_type - 1 < mStoneLight.Length)
            {
                TweenAlpha tween = mStoneLight[xmlValue.minor_type - 1];
                tween.ResetToBeginning();
                tween.gameObject.SetActive(true);
                UIDelayCall.Begin(tween.gameObject, 2f, delegate()
                {
                    tween.gameObject.SetActive(false);
                });
            }
        }
        CloseListPopup();
        ChangeStoneSuit(mSelectSuit);
    }

    void OnIdentifySucceed(object data)
    {
        // Only an identify popup that has already been opened is refreshed and animated.
        if (mIdentify != null)
        {
            mIdentify.InvalidNow();
            mIdentify.ShowAnimation();
        }
    }
}
