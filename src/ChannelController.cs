/*
 * Lists channels in a scroll view, drawing each item with a renderer prefab from the Login module.
 * Choosing an item sets it as the model's channel and hides the panel. If the model has no channel
 * collection yet, the list is filled when the model reports LoadComplete.
 */
using UnityEngine;

public class ChannelController : MonoBehaviour
{

    private UIListContent mListContent;

    private LoginModel mModel;

    void Start()
    {
        mModel = ModelManager.GetModel<LoginModel>();
        mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/Content");
        mListContent.eventHandler = OnTriggerEvent;
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ChannelItemRenderer", "Login");
        UIButton close = UnityHelper.Get<UIButton>(transform, "Close");
        EventDelegate.Add(close.onClick, OnClose);
        if (mModel.ChannelCollection == null)
        {
            mModel.AddObserver("LoadComplete", OnLoadComplete);
        }
        else
        {
            mListContent.DataProvider = mModel.ChannelCollection;
        }
    }


    private void OnTriggerEvent(string type, object data)
    {
        // The item data is cast to ChannelValue before it is passed on, and the panel hides right
        // after.
        mModel.SetChannel(data as ChannelValue, true);
        OnClose();
    }

    private void OnLoadComplete(object data)
    {
        mListContent.DataProvider = mModel.ChannelCollection;
    }

    private void OnClose()
    {
        gameObject.SetActive(false);
    }

}
