/*
 * Shows a tiled list of formation icons inside a modal panel that scales in and out. Clicking the
 * modal backdrop closes it. Clicking an icon closes it as well and passes the icon's data to
 * TacticsModel observers as "MoveToBody". Data is forwarded to the layout only when it is a
 * ListCollection.
 */
using System;
using UnityEngine;

public class UITacticsCatalog : UIScriptBehaviour
{
    private GameObject mContent;

    private UIListLayoutTiled mLayout;

    private TacticsModel mModel;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<TacticsModel>();

        mContent = UnityHelper.GetObject(transform, "Content");
        mLayout = UnityHelper.Get<UIListLayoutTiled>(mContent, "ScrollView/Layout");

        mLayout.ItemRenderer = AssetManager.LoadAtModule("TacticsIconRender", "Tactics");
        mLayout.EventHandler = new TypeEventHandler(OnClickRender);

        GameObject modal = UnityHelper.GetObject(transform, "Modal");
        UIEventListener.Get(modal).onClick = OnClickClose;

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

    private void OnClickClose(GameObject go)
    {
        Toggle();
    }

    private void OnClickRender(string type, object data)
    {
        Toggle();
        // Observers of TacticsModel receive the clicked item's data under the "MoveToBody" key.
        mModel.NotifyAnObserver("MoveToBody", data);
            }

    /// <summary>
    /// When visible, shrinks the content to zero over 0.2 seconds and then deactivates the object.
    /// Otherwise, activates it and grows the content from zero to full size. The content lookup is
    /// repeated here so Toggle still works if called before Start.
    /// </summary>
    public void Toggle()
    {
        if (mContent == null)
        {
            mContent = UnityHelper.GetObject(transform, "Content");
        }

        if (gameObject.activeSelf == true)
        {
            gameObject.SetActive(true);

            TweenScale ts = TweenScale.Begin(mContent, 0.2f, Vector3.zero);
            ts.method = UITweener.Method.EaseOut;
            // The final true argument makes the callback one-shot, so repeated closes don't stack
            // deactivation handlers on the tween.
            EventDelegate.Add(ts.onFinished, delegate()
            {
                gameObject.SetActive(false);
            }, true);
        }
        else
        {
            gameObject.SetActive(true);
            mContent.transform.localScale = Vector3.zero;
            TweenScale ts = TweenScale.Begin(mContent, 0.2f, Vector3.one);
            ts.method = UITweener.Method.EaseOut;
        }
    }
}
