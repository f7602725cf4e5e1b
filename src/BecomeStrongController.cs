/*
 * Shows one scrolling list that toggles between daily tasks, with an activity score bar and a row
 * of chests, and the get-stronger guide. Start builds the view, subscribes to the model's success
 * notifications and calls OnSwitching once. Each switch asks the model for data, and the matching
 * observer fills the list when the reply arrives. Task rows and chest renderers report clicks
 * through OnListHandler, which opens other modules or asks the model for awards. The girl's talk
 * bubble is shown from several paths and hidden by one shared countdown timer.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// 变强控制器 
/// Screen that switches between daily tasks with activity chests and the get-stronger guide.
/// </summary>
public class BecomeStrongController : Controller
{
    BecomeStrongModel mModel;
    UISprite mCanvas;
    UIPanel mPanel;
    UIAdaptiveListContent mList;
    UISprite mTipsLabel;
    UISprite mTalkBubble;
    UILabel mTalkLabel;
    UIButton mSwitchingBtn;
    UISprite mWoman;
    UIProgressBar mProBar;
    Transform mActivityGroup;
    UILabel mActivityNum;
    UIGrid mGrid;
    /// <summary>
    /// Dialogue lines repeated by their weight; OnClickWoman picks uniformly from this list.
    /// </summary>
    ArrayList mTalkArr;
    /// <summary>
    /// The row whose award was last requested. OnActiveGeneralAward marks this same object as
    /// collected, so a Receive_awards click must come before that notification.
    /// </summary>
    List_taskValue mRecordDailyTask;
    /// <summary>
    /// Set to 1 by OnActiveGeneralAward so that the next OnGetTask keeps the current rows instead
    /// of replacing them; OnGetTask resets it to 0.
    /// </summary>
    int isUpdate;
    /// <summary>
    /// Chest renderers created by the last OnGetTask; they are destroyed and rebuilt on each reply.
    /// </summary>
    List<GameObject> mGOList;
    /// <summary>
    /// Ticks left before the talk bubble hides; StartTalkTimer resets it to 5.
    /// </summary>
    private int mTalkTime = 5;
    protected override void Start()
    {
        InitializeView();
        EventDelegate.Add(mSwitchingBtn.onClick, OnSwitching);
        mModel = ModelManager.GetModel<BecomeStrongModel>();
        mModel.AddObserver("Get_everyday_task_succ", OnGetTask);
        mModel.AddObserver("Active_receive_award_succ", OnActiveReceiveAward);
        mModel.AddObserver("Get_strong_succ", OnGetStrong);
        mModel.AddObserver("Active_general_award_succ", OnActiveGeneralAward);
        UIEventListener.Get(mWoman.gameObject).onClick = OnClickWoman;
        // The first OnSwitching picks its branch from the button's starting sprite, so the prefab
        // sets which view opens first.
        OnSwitching();
    }

    /// <summary>
    /// Observers are removed so later model notifications don't reach a destroyed object. The timer
    /// is stopped because TalkTimerHandler stays registered with UpdateManager while a bubble is
    /// up.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Get_everyday_task_succ", OnGetTask);
            mModel.RemoveObserver("Active_receive_award_succ", OnActiveReceiveAward);
            mModel.RemoveObserver("Get_strong_succ", OnGetStrong);
            mModel.RemoveObserver("Active_general_award_succ", OnActiveGeneralAward);
        }
        StopTalkTimer();
        base.OnDestroy();
    }

    void InitializeView()
    {
        mCanvas = UnityHelper.GetSprite(transform, "Canvas");
        mPanel = UnityHelper.Get<UIPanel>(mCanvas, "ScrollView");
        mList = UnityHelper.Get<UIAdaptiveListContent>(mPanel, "ListContent");
        mList.ItemRenderer = Load("BecomeStrongItemRenderer");
        mList.eventHandler = OnListHandler;
        mTipsLabel = UnityHelper.GetSprite(transform, "Canvas/TipsLabel");
        mTalkBubble = UnityHelper.GetSprite(transform, "Canvas/TalkBubble");
        // The bubble starts hidden; it is shown and hidden through alpha, not through active
        // state.
        mTalkBubble.alpha = 0;
        mTalkLabel = UnityHelper.GetLabel(mTalkBubble, "Label");
        mTalkLabel.text = "[ff9494]每天过来看望人家，人家也是不会开心哒啦[-]";
        mSwitchingBtn = UnityHelper.GetButton(transform, "Canvas/SwitchingBtn");
        mWoman = UnityHelper.GetSprite(transform, "Canvas/Woman");
        mActivityGroup = UnityHelper.Get<Transform>(transform, "Canvas/ActivityGroup");
        mProBar = UnityHelper.Get<UIProgressBar>(mActivityGroup, "ProgressBar");
        mActivityNum = UnityHelper.GetLabel(mActivityGroup, "ActivityBg/ActivityNum");
        mGrid = UnityHelper.Get<UIGrid>(mActivityGroup, "Grid");
        mGOList = new List<GameObject>();

        // Each dialogue is added girl_weight times, so a line with weight 3 is three times as
        // likely as one with weight 1; a weight of 0 or less leaves the line out.
        mTalkArr = new ArrayList();
        List<XmlGirlTalk> girlTalks = XmlModel.GetAll<XmlGirlTalk>();
        for (int i = 0; i < girlTalks.Count; i++)
        {
            XmlGirlTalk xml = girlTalks[i];
            if (xml.girl_weight > 0)
            {
                for (int j = 0; j < xml.girl_weight; j++)
                {
                    mTalkArr.Add(xml.girl_dialogue);
                }
            }
        }
    }

    /// <summary>
    /// Reply to DoGetTaskInfo: rebinds the rows unless isUpdate is set, then updates the score bar
    /// and rebuilds the chest row.
    /// </summary>
    void OnGetTask(object data)
    {
        EverydayTaskValue eValue = data as EverydayTaskValue;
        if (isUpdate == 0)
        {
            mList.DataProvider = eValue.list_task;
        }
        else
        {
            isUpdate = 0;
        }
        // The score is read against 100, so a score of 45 fills the bar to 0.45.
        mProBar.value = eValue.score / 100f;
        mActivityNum.text = eValue.score.ToString();
        // Old chests are destroyed first so repeated replies don't stack duplicates in the grid.
        if (mGOList.Count > 0)
        {
            for (int i = 0; i < mGOList.Count; i++)
            {
                Destroy(mGOList[i]);
            }
            mGOList.Clear();
        }
        GameObject obj = Load("ActiveChestItemRenderer");
        for (int i = 0; i < eValue.list_score.Count; i++)
        {
            GameObject go = Instantiate(obj) as GameObject;
            go.transform.parent = mGrid.transform;
            go.transform.localScale = Vector3.one;
            UIActiveChestItemRenderer itemRenderer = go.GetComponent<UIActiveChestItemRenderer>();
            itemRenderer.Data = eValue.list_score[i];
            // Chests share the list's handler, so their events also arrive in OnListHandler.
            itemRenderer.eventHandler = OnListHandler;
            mGOList.Add(go);
        }
        mGrid.repositionNow = true;
    }

    /// <summary>
    /// Single event sink for list rows and chest renderers, dispatched on the type string.
    /// </summary>
    void OnListHandler(string type, object data)
    {
        switch (type)
        {
            case "Jump_module":
                string moduleName = string.Empty;
                int moduleType = 0;
                // The module name and tab come from whichever table row the renderer carries; any
                // other data leaves the name empty.
                if (data is XmlEveryday)
                {
                    XmlEveryday tXml = data as XmlEveryday;
                    moduleName = tXml.module_name;
                    moduleType = tXml.module_type;
                    // The daily row with id 2 goes to the Bag on tab 0 instead when the global
                    // direct value 70003 has a positive num.
                    if (tXml.id == 2)
                    {
                        GlobalModel gModel = ModelManager.GetModel<GlobalModel>();
                        DirectValue dValue = gModel.GetDirectByID(70003);
                        if (dValue != null && dValue.num > 0)
                        {
                            moduleName = "Bag";
                            moduleType = 0;
                        }
                    }
                }
                else if (data is XmlBestrong)
                {
                    XmlBestrong sXml = data as XmlBestrong;
                    moduleName = sXml.module_name;
                    moduleType = sXml.module_type;
                }
                // The tab is stored on the target module's model or static field before
                // ModuleManager.Show, so the module opens on that tab. Names outside these cases
                // are shown without setting a tab.
                switch (moduleName)
                {
                    case "Shop":
                        ModelManager.GetModel<ShopModel>().ShowType = moduleType;
                        break;
                    case "Dungeon":
                        ModelManager.GetModel<DungeonModel>().TabType = moduleType;
                        break;
                    case "Friend":
                        FriendModel.ShowType = moduleType;
                        break;
                    case "Bag":
                        BagModel.DefaultOpen = moduleType;
                        break;
                    case "Formation":
                        FormationModel.openType = moduleType;
                        break;
                    case "ArmyGroup":
                        ArmyGroupModel.ShowType = moduleType;
                        break;
                }
                ModuleManager.Show(moduleName);
                break;
            case "Receive_awards":
                mRecordDailyTask = data as List_taskValue;
                mModel.DoGetTaskAward(mRecordDailyTask.id);
                break;
            case "Active_receive_award":
                // data is unboxed as an int, so chest renderers must pass an int here.
                mModel.DoGetScoreAward((int)data);
                break;
            case "Woman_say":
                mTalkLabel.text = "[ff9494]" + ((string)data);
                mTalkBubble.alpha = 1;
                StartTalkTimer();
                break;
        }
    }

    /// <summary>
    /// The button's normal sprite records the current view. Tips_become_strong means daily tasks
    /// are showing, so a click switches to the guide, and the reverse.
    /// </summary>
    void OnSwitching()
    {
        // Screen.height and Screen.width are ints, so the division truncates before the float
        // conversion: a 640×1136 screen gives 1136, and a 1136×640 screen gives 360.
        float height = 640 * Screen.height / Screen.width;
        // The list is emptied before the renderer prefab changes, so old rows aren't drawn with
        // the other renderer while the reply is pending.
        mList.DataProvider = null;
        float clipY = 0;
        if (mSwitchingBtn.normalSprite == "Tips_become_strong")
        {
            mTipsLabel.spriteName = "title2";
            mList.ItemRenderer = Load("BecomeStrongItemRenderer");
            mSwitchingBtn.normalSprite = "Daily_Tasks";
            mWoman.spriteName = "Woman2";
            mActivityGroup.gameObject.SetActive(false);
            mCanvas.height = (int)height - 350;
            mModel.DoGetStrong();
            // At height 1136 the guide canvas is 786, and clipY = 1136 − 786 − 393 − 90 = −133.
            clipY = height - mCanvas.height - mCanvas.height / 2 - 90;
        }
        else
        {
            mTalkBubble.alpha = 1;
            StartTalkTimer();
            mTipsLabel.spriteName = "title1";
            mList.ItemRenderer = Load("DailyTasksItemRenderer");
            mSwitchingBtn.normalSprite = "Tips_become_strong";
            mWoman.spriteName = "Woman1";
            mActivityGroup.gameObject.SetActive(true);
            mCanvas.height = (int)height - 450;
            mModel.DoGetTaskInfo();
            // At height 1136 the tasks canvas is 686, and clipY = 1136 − 686 − 343 − 180 = −73.
            clipY = height - mCanvas.height - mCanvas.height / 2 - 180;
        }
        // Only the clip's vertical centre and height change; x and width are copied. The clip
        // height, which is the canvas height less 100, also becomes the list's item size.
        Vector4 newClip = new Vector4();
        Vector4 clip = mPanel.baseClipRegion;
        newClip.x = clip.x;
        newClip.z = clip.z;
        newClip.w = mCanvas.height - 100;
        newClip.y = clipY;
        mPanel.baseClipRegion = newClip;
        mList.itemSize = (int)newClip.w;
    }

    /// <summary>
    /// Marks the row whose id matches data as finished (2) and refreshes only that item; it returns
    /// at once when no list is bound.
    /// </summary>
    void OnReceiveAwards(object data)
    {
        if (mList.DataProvider == null)
        {
            return;
        }
        for (int i = 0; i < mList.DataProvider.Count; i++)
        {
            List_taskValue rValue = mList.DataProvider[i] as List_taskValue;
            if ((int)data == rValue.id)
            {
                rValue.finish = 2;        
                mList.DataProvider.UpdateItem(rValue);
                break;
            }
        }
    }

    /// <summary>
    /// Reply to a chest claim: data is the chest id, used to find the gift row whose reward string
    /// is shown in a popup.
    /// </summary>
    void OnActiveReceiveAward(object data)
    {
        XmlEverydayGift xml = XmlModel.Get<XmlEverydayGift>((int)data);
        RewardPopup.Show(GetRewardList(xml.vitality_reward));
    }

    /// <summary>
    /// Parses entries split by | into three comma fields: type, id and count. For example,
    /// "1,1001,5|9,2,100" gives item 1001 ×5 and resource 2 ×100. Types outside 1 to 12 leave ctype
    /// unset, and an entry with fewer than three fields throws.
    /// </summary>
    ArrayList GetRewardList(string listStr)
    {
        string[] listArr = listStr.Split('|');
        ArrayList rewards = new ArrayList();
        for (int i = 0; i < listArr.Length; i++)
        {
            string[] rListStr = listArr[i].Split(',');
            ResourceValue mValue = new ResourceValue();
            mValue.id = int.Parse(rListStr[1]);
            mValue.num = int.Parse(rListStr[2]);
            switch (int.Parse(rListStr[0]))
            {
                case 1:
                    mValue.ctype = "item";
                    break;
                case 2:
                    mValue.ctype = "item_freagment";
                    break;
                case 3:
                    mValue.ctype = "treasure";
                    break;
                case 4:
                    mValue.ctype = "treasure_freagment";
                    break;
                case 5:
                    mValue.ctype = "dress";
                    break;
                case 6:
                    mValue.ctype = "item_consume";
                    break;
                case 7:
                    mValue.ctype = "hero";
                    break;
                case 8:
                    mValue.ctype = "hero_fragment";
                    break;
                case 9:
                    mValue.ctype = "resource";
                    break;
                case 10:
                    mValue.ctype = "star_gift";
                    break;
                case 11:
                    mValue.ctype = "box";
                    break;
                case 12:
                    mValue.ctype = "genuine_energy";
                    break;
            }
            rewards.Add(mValue.ToValue());
        }
        return rewards;
    }

    /// <summary>
    /// Reply to DoGetStrong; any data that isn't a ListCollection binds null.
    /// </summary>
    void OnGetStrong(object data)
    {
        mList.DataProvider = data as ListCollection;
    }

    /// <summary>
    /// The claim succeeded for the recorded row. The row is flagged to animate and marked finished,
    /// the screen shakes, and task info is fetched again with isUpdate set, so the reply refreshes
    /// the score and chests without rebinding the rows.
    /// </summary>
    void OnActiveGeneralAward(object data)
    {
        mRecordDailyTask.showAni = 1;
        mRecordDailyTask.finish = 2;
        mList.DataProvider.UpdateItem(mRecordDailyTask);
        Shake(1.3f, null);
        isUpdate = 1;
        mModel.DoGetTaskInfo();
    }

    void OnClickWoman(GameObject go)
    {
        int randomIndex = Random.Range(0, mTalkArr.Count);
        mTalkLabel.text = "[ff9494]" +((string)mTalkArr[randomIndex]);
        mTalkBubble.alpha = 1;
        StartTalkTimer();
    }

    #region 摄像机震动效果

    /// <summary>
    /// Moves down 10, then to left 5, then to right 5, each tween chained in the previous one's
    /// onFinished with the one-shot flag. It then calls onFinish and restores the start position.
    /// speed divides every duration: at 1.3 the steps take about 0.031, 0.023 and 0.046 seconds.
    /// </summary>
    public void Shake(float speed, EventDelegate.Callback onFinish)
    {
        Vector3 original = transform.localPosition;
        float offset = -10;
        TweenPosition tween = TweenPosition.Begin(gameObject, 0.04f / speed, original + new Vector3(0, offset, 0));
        EventDelegate.Add(tween.onFinished, delegate()
        {
            tween = TweenPosition.Begin(gameObject, 0.03f / speed, original + new Vector3(-5, offset, 0));
            EventDelegate.Add(tween.onFinished, delegate()
            {
                tween = TweenPosition.Begin(gameObject, 0.06f / speed, original + new Vector3(5, offset, 0));
                EventDelegate.Add(tween.onFinished, delegate()
                {
                    if (onFinish != null)
                    {
                        onFinish();
                    }
                    transform.localPosition = original;
                }, true);
            }, true);
        }, true);
    }

    private void StartTalkTimer()
    {
        // Removing the handler first keeps a single registration and restarts the countdown when
        // the bubble is shown again before it hides.
        StopTalkTimer();
        mTalkTime = 5;
        UpdateManager.GetInstance().AddTimerHandler(TalkTimerHandler, 1, -1);
    }

    /// <summary>
    /// Counts 5 down to 0 and hides on the following tick, so the bubble stays up for six ticks
    /// after StartTalkTimer.
    /// </summary>
    private void TalkTimerHandler()
    {
        if (mTalkTime > 0)
        {
            mTalkTime--;
        }
        else
        {
            StopTalkTimer();
            HideTalkBubble();
        }
    }

    private void StopTalkTimer()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(TalkTimerHandler);
    }

    private void HideTalkBubble()
    {
        mTalkBubble.alpha = 0;
    }

    #endregion

}
