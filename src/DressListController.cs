/*
 * List of spare dresses shown in place of the dress form. Start sizes the scroll panel, hooks row
 * events and fills the list from DressModel. OnEnable refreshes the list each time the view is
 * reopened, and a successful setup returns to the form.
 */
using UnityEngine;

/// <summary>
/// 装束备选列表
/// </summary>
public class DressListController : MonoBehaviour
{
    private GameObject mDressForm;
    private UIPanel mListPanel;
    private UIListContent mListContent;
    private UIButton mBackButton;
    private DressModel mDressModel;

    private void Start()
    {
        mDressForm = UnityHelper.GetObject(transform.parent, "DressForm");
        mListPanel = UnityHelper.Get<UIPanel>(transform, "ScrollPanel");
        mBackButton = UnityHelper.Get<UIButton>(transform, "Top/Back");
        Vector4 region = mListPanel.baseClipRegion;
        // Clip height is the screen height minus 296, with y = -w/2 keeping its top at the panel
        // origin. A RealHeight of 1136 gives 840.
        region.w = Config.RealHeight - 296;
        region.y = -region.w / 2;
        mListPanel.baseClipRegion = region;
        mDressModel = ModelManager.GetModel<DressModel>();
        mDressModel.AddObserver("SetupSucceed", OnSetupSucceed);
        mListContent = mListPanel.GetComponentInChildren<UIListContent>();
        mListContent.eventHandler = RenderHandler;
        mListContent.ItemRenderer = AssetManager.LoadAtModule("DressBackupItemRenderer", "Dress");
        mListContent.DataProvider = mDressModel.GetBackupDresses();
        mListContent.InvalidAnimateNow(1);
        EventDelegate.Add(mBackButton.onClick, OnClickBack);
    }

    private void OnEnable()
    {
        // Unity calls OnEnable before Start on first activation, so mListContent is still null
        // then and Start does the initial fill.
        if (mListContent != null)
        {
            mListContent.DataProvider = mDressModel.GetBackupDresses();
        }
    }

    private void OnDestroy()
    {
        if (mDressModel != null)
        {
            // Clearing the model's cache here means the next view to use it reloads from
            // GlobalModel.
            mDressModel.Clear();
            mDressModel.RemoveObserver("SetupSucceed", OnSetupSucceed);
            mDressModel = null;
        }
    }

    private void OnClickBack()
    {
        mDressForm.SetActive(true);
        gameObject.SetActive(false);
    }

    private void OnSetupSucceed(object data)
    {
        this.OnClickBack();
    }

    private void RenderHandler(string type,object data)
    {
        var dress = data as EquipDressValue;

        if (type == "SetupDress")
        {
            // Setup only sends the request. The return to the form happens in OnSetupSucceed once
            // the model reports success.
            mDressModel.DoSetup(dress.etid);
        }
        else if (type == "ShowDress")
        {
            DressPopup.Show(dress, 4, null);
        }
    }
}
