/*
 * Window that shows a building's level, the points still needed to level up and the personal
 * contribution cost, and forwards a "Call_on_temple" request carrying the level. Setting Data only
 * marks it dirty, and Update commits it on the next frame, so several sets in one frame cause one
 * refresh. OverTemple disables the visit button and plays the button sound.
 */
using UnityEngine;

public class ArmyYasukuniWin : MonoBehaviour
{
    public UILabel lvLabel;
    public UILabel buildingInfo;
    public UILabel expendLabel;
    public UIButton rewardBtn;
    public UIButton yasukuniBtn;

    public RewardTipCanvas rewardTipCanvas;

    public TypeEventHandler eventHandler;
    
    private bool mInvalidData = false;
    private object mData;
    private EventHandler mCloseHandler;

    void Start()
    {
        EventDelegate.Add(this.rewardBtn.onClick, OnReward);
        EventDelegate.Add(this.yasukuniBtn.onClick, OnYasukuni);

        this.rewardTipCanvas.gameObject.SetActive(false);
    }

    void Update()
    {
        if (mInvalidData)
        {
            mInvalidData = false;
            this.CommitData();
        }
    }

    public object Data
    {
        set
        {
            this.mData = value;
            this.mInvalidData = true;
        }
    }

    private void CommitData()
    {
        if (mData != null)
        {
            FamilyTeachInfoValue data = mData as FamilyTeachInfoValue;
            ArmyGroupModel model = ModelManager.GetModel<ArmyGroupModel>();
            this.lvLabel.text = "Lv." + data.lv;
            // Shows "MAX" when cur equals max, and otherwise the points still needed, e.g. max 500
            // and cur 320 show 180.
            string info = (data.max - data.cur == 0 ? "MAX":(data.max-data.cur).ToString());
            this.buildingInfo.text = "[ffff00]总建设度:[-]" + model.MyFamilyData.familyInfo.allscore + "\n\n[ffff00]升级所需:[-]" + info;
            // The cost is looked up in the XmlBpTemple table, keyed by the level.
            this.expendLabel.text = "[00FF06]消耗个人贡献：[-][00FF06]" + XmlModel.Get<XmlBpTemple>(data.lv).gx_cost + "[-]";
            // A temple value of 1 disables the visit button; any other value enables it.
            if (model.MyFamilyData.temple == 1)
            {
                yasukuniBtn.isEnabled = false;
            }
            else
            {
                yasukuniBtn.isEnabled = true;
            }
        }
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        if (mCloseHandler != null)
        {
            mCloseHandler(mData);
        }
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// OnClose passes the current data to this handler before hiding the window.
    /// </summary>
    public EventHandler CloseHandler
    {
        set
        {
            this.mCloseHandler = value;
        }
    }

    private void OnReward()
    {
        AudioManager.PlayButtonSound();
        this.rewardTipCanvas.gameObject.SetActive(true);
    }

    private void OnYasukuni()
    {
        FamilyTeachInfoValue data = mData as FamilyTeachInfoValue;
        // Forwards only the level, and eventHandler must be assigned before the button is clicked.
        eventHandler("Call_on_temple",data.lv);
    }
    public void OverTemple()
    {
        AudioManager.PlayButtonSound();
        this.yasukuniBtn.isEnabled = false;
    }
}
