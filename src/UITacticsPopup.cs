/*
 * Detail popup for one formation. It fills name, type, description, sourcing text and an unlock
 * list of bonus attributes from the XML record. It then plays a spring bounce on the attribute
 * panel. Close only deactivates the object, so the same instance can take new data later.
 */
using System;
using UnityEngine;

public class UITacticsPopup : UIScriptBehaviour
{
    private UILabel mName;

    private UILabel mType;

    private UILabel mDescription;

    private UILabel mGetting;

    private UILabel mAttribute;

    private UITacticsIconRender mIconRender;

    private UIPanel mPanel;

    protected override void Start()
    {
        GameObject info = UnityHelper.GetObject(transform, "Info");
        mName = UnityHelper.GetLabel(info, "Name");
        mType = UnityHelper.GetLabel(info, "Type");
        mDescription = UnityHelper.GetLabel(info, "Description");
        mAttribute = UnityHelper.GetLabel(info, "Attribute/Label");
        mGetting = UnityHelper.GetLabel(info, "Getting");
        mIconRender = UnityHelper.Get<UITacticsIconRender>(info, "IconRender");
        mPanel = UnityHelper.Get<UIPanel>(info, "Attribute");

        UIButton button = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(button.onClick, OnClickClose);

        base.Start();
    }

    #region IScriptBehaviour Methods
    protected override void CommitData()
    {
        TacticsValue value = mData as TacticsValue;
        if (value != null)
        {
            XmlFormation xmlFormation = XmlModel.Get<XmlFormation>(value.fid);
            if (xmlFormation == null) { return; }

            mIconRender.Data = value;
            mName.text = xmlFormation.name;
            mName.color = ColorConfig.GetColor(xmlFormation.quality);
            mType.text = xmlFormation.formation_type;
            mDescription.text = xmlFormation.desc;
            // Entries in re_desc are '|'-separated and shown one per line.
            mGetting.text = xmlFormation.re_desc.Replace("|", "\n");
            
            string attribute = string.Empty;

            // formation_att holds comma-separated 'level:addId' pairs. For "1:101,5:102", each id
            // is looked up in XmlFormationAdd and gives a line like "(1级解锁) info", and the lines
            // are joined with newlines. Pairs with fewer than two fields and unknown ids are
            // skipped.
            string[] atts = xmlFormation.formation_att.Split(',');
            for (int i = 0; i < atts.Length; i++)
            {
                string[] args = atts[i].Split(':');
                if (args.Length < 2) { continue; }

                XmlFormationAdd xmlFormationAdd = XmlModel.Get<XmlFormationAdd>(args[1]);
                if (xmlFormationAdd == null) { continue; }

                if (attribute != string.Empty)
                {
                    attribute += "\n";
                }
                attribute += "(" + args[0] + "级解锁) " + xmlFormationAdd.info;
            }

            mAttribute.text = attribute;

            TweenOut();
        }
    } 
    #endregion

    /// <summary>
    /// Resets the attribute panel and its clip offset to the origin and springs it down 100 units.
    /// TweenIn then springs it back, so each commit plays a bounce.
    /// </summary>
    private void TweenOut()
    {
        Vector3 pos = new Vector3(0, -100, 0);
        mPanel.transform.localPosition = Vector3.zero;
        mPanel.clipOffset = Vector2.zero;
        SpringPanel sp = SpringPanel.Begin(mPanel.gameObject, pos, 30f);
        sp.onFinished = TweenIn;
    }

    private void TweenIn()
    {
        SpringPanel.Begin(mPanel.gameObject, Vector3.zero, 30f);
    }

    private void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
