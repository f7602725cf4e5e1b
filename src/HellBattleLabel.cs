/*
 * Shows one attribute bonus as a percentage. CommitData looks up the display name for the
 * HellBattleProperty's type in XmlNumericBaseCell and writes "name:value%".
 * HellBattleCopyController builds four of these.
 */
using UnityEngine;

public class HellBattleLabel :UIItemRenderer
{
    #region property
    
    private UILabel mLbl;

    #endregion

    #region main

    protected override void Start()
    {
        mLbl = UnityHelper.GetLabel(transform, "Label");

        mLbl.text = string.Empty;

        base.Start();
    }

    protected override void CommitData()
    {
        HellBattleProperty vo = (HellBattleProperty)mData;

        XmlNumericBaseCell prop = XmlModel.Get<XmlNumericBaseCell>(vo.type);

        mLbl.text = "[01fd30]" + prop.display_st + ":" + vo.value + "%";

        mLbl.MakePixelPerfect();
    }

    #endregion
}
