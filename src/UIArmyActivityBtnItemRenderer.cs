/*
 * Button for one activity: the icon sprite comes from the data, a red dot shows only when status
 * is 1, and a click raises "Click_activity_button" with the data.
 */
using UnityEngine;
using Cross;

public class UIArmyActivityBtnItemRenderer : UIItemRenderer 
{
    private UIButton mActivityIcon;
    private UILabel mActivityName;

    private UISprite mRedDot;
    protected override void Start()
    {
        mActivityIcon = UnityHelper.GetButton(transform, "ActivityIcon");
        mActivityName = UnityHelper.GetLabel(transform, "ActivityName");
        
        mRedDot = UnityHelper.GetSprite(transform, "RedDot");
        mActivityName.text = string.Empty;
        
        base.Start();
        EventDelegate.Add(mActivityIcon.onClick, OnClick);
    }


    private void OnClick()
    {
        MoreActivityBtnValue data = mData as MoreActivityBtnValue;
        eventHandler("Click_activity_button", data); 
    }

    protected override void CommitData()
    {
        if (mData!=null)
        {
            MoreActivityBtnValue data = mData as MoreActivityBtnValue;
            mActivityIcon.normalSprite = data.activityIcon;
            // Any status other than 1 hides the dot.
            mRedDot.gameObject.SetActive(data.status == 1);
        }
    }
}
