/*
 * Shows one resource count from a ResourceValue. The icon sprite is "daoju_" plus the id, the name
 * comes from XmlResourceBaseCell for that id, and the amount has an "X" prefix.
 */
using UnityEngine;

public class UIPearlNumItemRenderer : UIItemRenderer
{
    private UISprite mPearl;

    private UILabel mName;

    private UILabel mNum;

    protected override void Start()
    {

        mPearl = UnityHelper.GetSprite(transform, "Icon");
        mName = UnityHelper.GetLabel(transform, "Name");
        mNum = UnityHelper.GetLabel(transform, "Num");

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            ResourceValue val = mData as ResourceValue;

            XmlResourceBaseCell xml = XmlModel.Get<XmlResourceBaseCell>(val.id);
            mPearl.spriteName = "daoju_" + val.id;
            mName.text = xml.name;
            // A num of 5 shows "X5".
            mNum.text = "X" + val.num;
        }
    }
}
