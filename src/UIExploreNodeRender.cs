/*
 * Renders one explore area node in a list. CommitData looks up the area config by area_id and
 * shows its picture and name. When the node is closed, it also lists the prerequisite area and the
 * PVP and BOSS records required. A click forwards the node data to the list handler as
 * "ClickNode".
 */
using UnityEngine;

public class UIExploreNodeRender : UIItemRenderer
{
    private UISprite mBackground;
    private UILabel mCondition;
    private UILabel mLabel;

    protected override void Start()
    {
        mBackground = UnityHelper.GetSprite(transform, "Background");
        mCondition = UnityHelper.GetLabel(transform, "Condition");
        mLabel = UnityHelper.GetLabel(transform, "Label");
        base.Start();
    }

    protected override void CommitData()
    {
        ExploreNodeValue value = mData as ExploreNodeValue;
        if (value != null)
        {
            XmlExploreArea area = XmlModel.Get<XmlExploreArea>(value.area_id);
            if (area == null)
            {
                return;
            }

            mBackground.spriteName = area.area_pic;
            mLabel.text = area.name;
            // The condition label is visible for any opened value other than 1. Its text is only
            // rebuilt when opened is 0, so for other values it keeps its previous text.
            mCondition.gameObject.SetActive(value.opened != 1);
            if (value.opened == 0)
            {
                XmlExploreArea need = XmlModel.Get<XmlExploreArea>(area.area_basis);
                if (need == null)
                {
                    return;
                }

                string condition = "开放条件:\n" + need.name;
                condition += "  PVP战绩:" + area.open_need1;
                condition += " BOSS战绩:" + area.open_need2;
                mCondition.text = condition;
            }
        }
    }

    void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler("ClickNode", mData);
        }
    }
}
