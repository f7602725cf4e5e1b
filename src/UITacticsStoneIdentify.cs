/*
 * Identify window for a stone. It shows the icon, the name with level, each washed attribute with
 * its cap from stat_max, and the cost and owned count of a fixed item. Identify passes the current
 * data to handler, and Close destroys the window. Labels are repositioned after their text is set,
 * because their positions depend on the resulting sizes. ShowAnimation plays two one-shot effects
 * over the icon and the window.
 */
using System;
using UnityEngine;

public class UITacticsStoneIdentify : UIScriptBehaviour
{
    /// <summary>
    /// Plain EventHandler that takes only the data, unlike the TypeEventHandler fields on the other
    /// tactics panels.
    /// </summary>
    public EventHandler handler;

    private UILabel mAttribute;
    private UILabel mIdentifyTips;
    private UILabel mName;
    private UILabel mLevel;
    private UILabel mCostItem;
    private UILabel mHaveItem;

    private UITacticsStoneIconRender mIconRender;

    private GlobalModel mGlobalModel;

    protected override void Start()
    {
        mAttribute = UnityHelper.GetLabel(transform, "Attribute/Label");
        mIdentifyTips = UnityHelper.GetLabel(transform, "Attribute/Tips");
        mName = UnityHelper.GetLabel(transform, "Name/Label");
        mLevel = UnityHelper.GetLabel(transform, "Name/Level");
        mCostItem = UnityHelper.GetLabel(transform, "Cost/Label");
        mHaveItem = UnityHelper.GetLabel(transform, "Cost/Have");
        mIconRender = UnityHelper.Get<UITacticsStoneIconRender>(transform, "IconRender");

        UIButton btn_identify = UnityHelper.GetButton(transform, "Identify");
        UIButton btn_close = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(btn_identify.onClick, OnClickIdentify);
        EventDelegate.Add(btn_close.onClick, OnClickClose);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();

        base.Start();
    }

    #region IScriptBehaviour Methods
    protected override void CommitData()
    {
        StoneValue value = mData as StoneValue;
        if (value != null)
        {
            XmlFushi xml = XmlModel.Get<XmlFushi>(value.item_id);
            if (xml == null) { return; }

            mIconRender.Data = value;
            mName.text = xml.name;
            mName.color = ColorConfig.GetColor(xml.quality);

            mLevel.text = "+" + value.level;

            XmlItemDirect xmlDirect = XmlModel.Get<XmlItemDirect>(12091);
            // A null entry means the player owns none, and the count is shown as 0.
            DirectValue directValue = mGlobalModel.GetDirectByID(xmlDirect.id);
            mCostItem.text = "消耗:[00ff00]" + xmlDirect.name + "x1[-]";
            mHaveItem.text = "当前拥有:" + ((directValue != null) ? directValue.num : 0);

            string att = string.Empty;

            for (int i = 0; i < value.wash_add.Length; i++)
            {
                int type = value.wash_add[i].type;
                // The displayed amount is value divided by cu; for value 150 and cu 10 the line
                // reads display+15.
                float amount = value.wash_add[i].value / value.wash_add[i].cu;

                XmlNumericBaseCell xmlNumericBase = XmlModel.Get<XmlNumericBaseCell>(value.wash_add[i].type);
                if (xmlNumericBase == null) { continue; }

                if (att != string.Empty) { att += "\n"; }

                att += xmlNumericBase.display + "+" + amount;
                // num_type 2 marks percentage attributes, which get a % suffix.
                if (xmlNumericBase.num_type == 2)
                {
                    att += "%";
                }

                // The cap is looked up by the attribute type and appended in colour markup only
                // when stat_max lists that type.
                string maxValue = GetMaxString(type, xml.stat_max);
                if (maxValue != string.Empty)
                {
                    att += " [00ff00]" + "(最大" + maxValue + ")" + "[-]";
                }
            }

            mAttribute.text = att;

            Vector3 pos = mIdentifyTips.transform.localPosition;
            // The tip goes 20 units below the attribute label's y minus its height; with y = 50
            // and height 80 it lands at -50, so more attribute lines push it lower.
            float y = mAttribute.transform.localPosition.y - mAttribute.height;
            pos.y = y - 20f;

            mIdentifyTips.gameObject.SetActive((value.is_can == 1));
            mIdentifyTips.transform.localPosition = pos;

            pos = mName.transform.localPosition;
            // The level label is placed half the name label's width to the right of the name's
            // position.
            pos.x += mName.width / 2f;
            mLevel.transform.localPosition = pos;
        }
    }
    #endregion

    /// <summary>
    /// stat_max is a list of '|'-separated 'type,max' pairs. The method returns the max text of the
    /// first pair whose type matches, or an empty string so no cap is appended. For "1,500|2,30"
    /// and type 2 it returns "30". Each type field must parse as an integer.
    /// </summary>
    private string GetMaxString(int type, string maxArgs)
    {
        string[] maxs = maxArgs.Split('|');
        for (int i = 0; i < maxs.Length; i++)
        {
            string[] args = maxs[i].Split(',');
            if (args.Length < 2) { continue; }

            int atype = int.Parse(args[0]);
            if (atype == type)
            {
                return args[1];
            }
        }
        return string.Empty;
    }

    private void OnClickIdentify()
    {
        if (handler != null)
        {
            handler(mData);
        }
    }

    private void OnClickClose()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Both effects are destroyed when they finish. The second starts at frame 6 and sits 110 units
    /// left of the window centre.
    /// </summary>
    public void ShowAnimation()
    {
        UIAnimation effect = EffectManager.Show("Mirror", string.Empty, mIconRender.transform);
        effect.destroyOnFinish = true;
        effect.loop = false;
        effect.depth = 10;
        effect.width = 128;
        effect.height = 128;
        effect.framerate = 12;
        effect.Play();

        UIAnimation anim = EffectManager.Show("Strengthen", "hit_", transform);
        anim.transform.localPosition = new Vector3(-110, 0, 0);
        anim.destroyOnFinish = true;
        anim.loop = false;
        anim.depth = 10;
        anim.width = 260;
        anim.height = 294;
        anim.CurrentFrame = 6;
        anim.framerate = 12;
        anim.Play();
    }
}
