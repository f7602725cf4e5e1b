/*
 * Handbook window that lists formation icons in a tiled layout and destroys itself when Close is
 * pressed. Icon clicks go to eventHandler, which must be assigned before Start because Start
 * copies it into the layout.
 */
using System;
using UnityEngine;

public class UITacticsDescription : UIScriptBehaviour
{
    public TypeEventHandler eventHandler;

    private UIListLayoutTiled mLayout;

    protected override void Start()
    {
        GameObject render = AssetManager.LoadAtModule("TacticsIconRender", "Tactics");
        mLayout = UnityHelper.Get<UIListLayoutTiled>(transform, "Handbook/ScrollView/Layout");
        mLayout.ItemRenderer = render;
        mLayout.EventHandler = eventHandler;

        UIButton button = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(button.onClick, OnClickClose);

        base.Start();
    }

    #region IScriptBehaviour Methods
    protected override void CommitData()
    {
        ListCollection value = mData as ListCollection;
        if (value != null)
        {
            mLayout.DataProvider = value;
        }
    } 
    #endregion

    private void OnClickClose()
    {
        Destroy(gameObject);
    }
}
