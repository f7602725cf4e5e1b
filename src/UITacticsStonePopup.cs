/*
 * Popup for an inserted stone. It shows the icon, the name with level, each washed attribute with
 * its cap, and a tip when is_can is 1. Identify and Replace send "ShowIdentifyStone" and
 * "ShowListPopup" with the stone data to handler, which the owner sets. Close only deactivates the
 * popup, so it can be shown again with new data.
 */
using System;
using UnityEngine;

public class UITacticsStonePopup : UIScriptBehaviour
{
    public TypeEventHandler handler;

    private UILabel mName;
    private UILabel mLevel;
    private UILabel mAttribute;
    private UILabel mTips;
    private UITacticsStoneIconRender mRender;
    
    protected override void Start()
    {
        mName = UnityHelper.GetLabel(transform, "Name");
        mLevel = UnityHelper.GetLabel(transform, "Level");
        mAttribute = UnityHelper.GetLabel(transform, "Attribute");
        mTips = UnityHelper.GetLabel(transform, "Tips");
        mRender = UnityHelper.Get<UITacticsStoneIconRender>(transform, "IconRender");

        UIButton btn_identify = UnityHelper.GetButton(transform, "Identify");
        EventDelegate.Add(btn_identify.onClick, OnClickIdentify);

        UIButton btn_replace = UnityHelper.GetButton(transform, "Replace");
        EventDelegate.Add(btn_replace.onClick, OnClickReplace);

        UIButton btn_close = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(btn_close.onClick, OnClickClose);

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

            mRender.Data = value;
            mName.text = xml.name;
            mName.color = ColorConfig.GetColor(xml.quality);
            mLevel.text = "+" + value.level;

            //加等级后重新调整位置
            Vector3 pos = mName.transform.localPosition;
            pos.x += mName.width / 2f;
            mLevel.transform.localPosition = pos;

            string att = string.Empty;

            // Each line reads display+amount, gets % when num_type is 2, then gets the cap from
            // stat_max in colour markup when one exists.
            for (int i = 0; i < value.wash_add.Length; i++)
            {
                int type = value.wash_add[i].type;
                float amount = value.wash_add[i].value / value.wash_add[i].cu;

                XmlNumericBaseCell xmlNumericBase = XmlModel.Get<XmlNumericBaseCell>(type);
                if (xmlNumericBase == null) { continue; }

                if (att != string.Empty) { att += "\n"; }

                att += xmlNumericBase.display + "+" + amount;
                if (xmlNumericBase.num_type == 2)
                {
                    att += "%";
                }

                string maxValue = GetMaxString(type, xml.stat_max);
                if (maxValue != string.Empty)
                {
                    att += " [00ff00]" + "(最大" + maxValue + ")" + "[-]";
                }

            }

            mAttribute.text = att;

            // The tip goes half the attribute label's height below its position, at a fixed x of
            // 70; with y = 40 and height 60 it lands at y = 10.
            float y = mAttribute.transform.localPosition.y - mAttribute.height / 2f;

            mTips.gameObject.SetActive(value.is_can == 1);
            mTips.transform.localPosition = new Vector3(70f, y, 0);
        }
    }
    #endregion

    /// <summary>
    /// Same 'type,max' lookup as in the identify window: the first matching pair wins, and an empty
    /// string is returned when none matches. Each type field must parse as an integer.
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
            handler("ShowIdentifyStone", mData);
        }
    }

    private void OnClickReplace()
    {
        if (handler != null)
        {
            handler("ShowListPopup", mData);
        }
    }

    private void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
