/*
 * Shows the login-time notice popup for server maintenance or a client version update. Start finds
 * the view nodes and subscribes to two model notifications. It wires the buttons, then asks the
 * model for the regular notice (type 1) or the front notice (type 0). Each notification carries an
 * ASObject of string fields. OnOpen fills the maintenance text and/or the update panel, or removes
 * the popup when neither applies. OnFront shows the notice, but when the server is not stopped it
 * switches the model to type 1 and requests the regular notice, so a front fetch can chain into
 * OnOpen.
 */
using UnityEngine;

public class PreAnnouncementController : Controller
{
    private UIPanel mStopTakingCanvas; //停服打字公告
    private UILabel mTitleLabel;
    private UILabel mInfoLabel;

    private Transform mUpdateCanvas; //客户端版本更新
    private UILabel mUpdateLabel;
    private UILabel mVersionLabel;
    private UILabel mUpdateInfoLabel;
    private UIButton mUpdateBtn;
    private UIButton mOnlineBtn;

    private UIButton mConfirm; //确定，开始游戏
    private UILabel mConfirmLabel;
    private UIButton mCloseBtn; //关闭公告
    private string mUpdateURL;

    /// <summary>
    /// Set in Start and used for both subscribing and requesting; it stays null if Start never ran,
    /// which is why OnDestroy checks it.
    /// </summary>
    private PreAnnouncementModel mModel = null;

    /// <summary>
    /// Payload of the last OnOpen or OnFront call; OnOnline reads it, so it must be set before that
    /// button can be clicked.
    /// </summary>
    private ASObject mData;

    //初始化
    protected override void Start()
    {
        // Runs first so the popup is hidden before any request goes out; only a response handler
        // makes it visible.
        InitializeView();
        mModel = ModelManager.GetModel<PreAnnouncementModel>();
        // These names must match the strings the model passes to NotifyAnObserver exactly,
        // including the spelling "Open_frontt".
        mModel.AddObserver("Open_pre_announcement", new NotificationObserver(OnOpen));
        mModel.AddObserver("Open_frontt", new NotificationObserver(OnFront));

        EventDelegate.Add(mUpdateBtn.onClick, OnUpdate);
        EventDelegate.Add(mOnlineBtn.onClick, OnOnline);
        EventDelegate.Add(mConfirm.onClick, OnConfirm);
        EventDelegate.Add(mCloseBtn.onClick, OnClose);
        // Only type 1 and type 0 start a request; any other value leaves the popup hidden with
        // nothing pending.
        if (mModel.type == 1)
        {
            mModel.OnPreAnnouncement();
        }
        else if (mModel.type == 0)
        {
            mModel.OnFront();
        }
    }

    //销毁
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Open_pre_announcement", new NotificationObserver(OnOpen));
            mModel.RemoveObserver("Open_frontt", new NotificationObserver(OnFront));
        }
        base.OnDestroy();
    }

    //初始化界面
    private void InitializeView()
    {
        gameObject.SetActive(false);

        mStopTakingCanvas = UnityHelper.Get< UIPanel>(transform, "StopTakingCanvas");
        mTitleLabel = UnityHelper.GetLabel(transform, "Title/Label");
        // The body label is found under the maintenance panel, not the root, so it shows and hides
        // with that panel.
        mInfoLabel = UnityHelper.GetLabel(mStopTakingCanvas, "Label");

        mUpdateCanvas = UnityHelper.Get<Transform>(transform, "UpdateCanvas");
        mUpdateLabel = UnityHelper.GetLabel(mUpdateCanvas, "UpdateLabel");
        mVersionLabel = UnityHelper.GetLabel(mUpdateCanvas, "Canvas/VersionLabel");
        mUpdateInfoLabel = UnityHelper.GetLabel(mUpdateCanvas, "Canvas/UpdateInfoLabel");
        mUpdateBtn = UnityHelper.GetButton(mUpdateCanvas, "UpdateBtn");
        mOnlineBtn = UnityHelper.GetButton(mUpdateCanvas, "OnlineBtn");

        mConfirm = UnityHelper.GetButton(transform, "Confirm");
        mConfirmLabel = UnityHelper.GetLabel(mConfirm, "Label");

        mCloseBtn = UnityHelper.GetButton(transform, "CloseBtn");
    }

    //打开界面
    private void OnOpen(object data)
    {
        mData = data as ASObject;
        // The popup removes itself unless the server is stopped or an update is flagged.
        // stop_server must parse as an integer here.
        if(int.Parse((string)mData["stop_server"]) == 0 && (string)mData["is_update_flag"] != "1")
        {
            PopupManager.RemovePopup(gameObject, true);
            return;
        }
        this.gameObject.SetActive(true);

        // Both panels start hidden, and the branches below turn on the ones that apply. When
        // stop_server is 1 and is_update_flag is "1", both panels end up visible.
        mStopTakingCanvas.gameObject.SetActive(false);
        mUpdateCanvas.gameObject.SetActive(false);

        gameObject.SetActive(true);

        // Close shows only for the exact string "1"; the update branch below can override this
        // choice.
        if ((string)mData["is_show_close"] == "1")
        {
            mCloseBtn.gameObject.SetActive(true);
        }
        else
        {
            mCloseBtn.gameObject.SetActive(false);
        }

        // Placeholder title, replaced by whichever branch below runs.
        mTitleLabel.text = "刷新";

        if (int.Parse((string)mData["stop_server"]) == 1)
        {
            mConfirm.gameObject.SetActive(true);
            mStopTakingCanvas.gameObject.SetActive(true);
            mTitleLabel.text = "停服维护";
            // NGUI colour tags: [000000] opens black text and the final [-] closes it. Each
            // [009900] heading is closed by its own [-]. A section is appended only when its field
            // is non-empty.
            mInfoLabel.text = "[000000]"+mData["abstract"];
            if((string)mData["area"] != string.Empty){
                mInfoLabel.text+="\n[009900]【更新范围】[-]\n"+mData["area"];
            }
            if((string)mData["time_str"] != string.Empty){
                mInfoLabel.text+="\n[009900]【更新时间】[-]\n"+mData["time_str"];
            }
            if((string)mData["content"] != string.Empty){
                mInfoLabel.text+="\n[009900]【更新内容】[-]\n"+mData["content"];
            }
            if((string)mData["reward_str"] != string.Empty){
                mInfoLabel.text+="\n[009900]【停服补偿】[-]\n"+mData["reward_str"];
            }
            mInfoLabel.text+="[-]";
        }

        // Runs after the maintenance branch, so with both flags set the update title wins and the
        // Confirm button ends hidden.
        if ((string)mData["is_update_flag"] == "1")
        {
            mConfirm.gameObject.SetActive(false);
            mUpdateCanvas.gameObject.SetActive(true);

            mTitleLabel.text = "游戏版本更新";
            mUpdateLabel.text = "检测到游戏有最新版本(" + mData["cur_version_id"] + "),请更新";
            mVersionLabel.text = mData["cur_version_id"] + "版本更新内容";
            mUpdateInfoLabel.text = "[000000]" + mData["abstract"];
            if ((string)mData["area"] != string.Empty)
            {
                mUpdateInfoLabel.text += "\n[009900]【更新范围】[-]\n" + mData["area"];
            }
            if ((string)mData["time_str"] != string.Empty)
            {
                mUpdateInfoLabel.text += "\n[009900]【更新时间】[-]\n" + mData["time_str"];
            }
            if ((string)mData["content"] != string.Empty)
            {
                mUpdateInfoLabel.text += "\n[009900]【更新内容】[-]\n" + mData["content"];
            }
            if ((string)mData["reward_str"] != string.Empty)
            {
                mUpdateInfoLabel.text += "\n[009900]【停服补偿】[-]\n" + mData["reward_str"];
            }
            mUpdateInfoLabel.text += "[-]\n";

            // Stored even when empty; OnUpdate opens whatever was kept here.
            mUpdateURL = (string)mData["is_update_url"];

            if ((string)mData["is_update_url"] != string.Empty)
            {
                mUpdateBtn.gameObject.SetActive(true);
                // Layout by is_update_sdk. "1" hides Online and centres Update at x=0. Any other
                // number shows both buttons, with Update moved to x=123. An empty value lays out
                // like "1". A non-empty value must parse as an integer.
                if ((string)mData["is_update_sdk"] != string.Empty)
                {
                    if (int.Parse((string)mData["is_update_sdk"]) == 1)
                    {
                        mOnlineBtn.gameObject.SetActive(false);
                        mUpdateBtn.gameObject.transform.localPosition = new Vector3(0, -214, 0);
                    }
                    else
                    {
                        mOnlineBtn.gameObject.SetActive(true);
                        mUpdateBtn.gameObject.transform.localPosition = new Vector3(123, -214, 0);
                    }
                }
                else
                {
                    mOnlineBtn.gameObject.SetActive(false);
                    mUpdateBtn.gameObject.transform.localPosition = new Vector3(0, -214, 0);
                }
            }
            else
            {
                mUpdateBtn.gameObject.SetActive(false);
                mOnlineBtn.gameObject.SetActive(false);
            }
            // In update mode this replaces the is_show_close choice: a forced update hides Close,
            // any other value shows it.
            if ((string)mData["is_force_update_flag"] == "1")
            {
                mCloseBtn.gameObject.SetActive(false);
            }
            else
            {
                mCloseBtn.gameObject.SetActive(true);
            }
        }
    }

    private void OnFront(object data)
    {
        mData = data as ASObject;
        // No stop means the front notice is skipped. The model is switched to the regular notice
        // and asked for it, and the reply arrives later in OnOpen.
        if (int.Parse((string)mData["stop_server"]) == 0)
        {
            mModel.type = 1;
            mModel.OnPreAnnouncement();
            return;
        }
        this.gameObject.SetActive(true);

        mStopTakingCanvas.gameObject.SetActive(false);
        mUpdateCanvas.gameObject.SetActive(false);

        gameObject.SetActive(true);

        if ((string)mData["is_show_close"] == "1")
        {
            mCloseBtn.gameObject.SetActive(true);
        }
        else
        {
            mCloseBtn.gameObject.SetActive(false);
        }

        // Only stop_server 1 fills the text; other non-zero values show the popup with both panels
        // hidden.
        if (int.Parse((string)mData["stop_server"]) == 1)
        {
            mConfirm.gameObject.SetActive(true);
            mStopTakingCanvas.gameObject.SetActive(true);
            mTitleLabel.text = "游戏公告";
            // Here Confirm acts as the start button; clicking it runs OnConfirm, which fetches the
            // regular notice.
            mConfirmLabel.text = "开始游戏";
            mInfoLabel.text = "[000000]" + mData["abstract"];
            if ((string)mData["area"] != string.Empty)
            {
                mInfoLabel.text += "\n[009900]【更新范围】[-]\n" + mData["area"];
            }
            if ((string)mData["time_str"] != string.Empty)
            {
                mInfoLabel.text += "\n[009900]【更新时间】[-]\n" + mData["time_str"];
            }
            if ((string)mData["content"] != string.Empty)
            {
                mInfoLabel.text += "\n[009900]【更新内容】[-]\n" + mData["content"];
            }
            if ((string)mData["reward_str"] != string.Empty)
            {
                mInfoLabel.text += "\n[009900]【停服补偿】[-]\n" + mData["reward_str"];
            }
            mInfoLabel.text += "[-]";
        }
    }

    private void OnUpdate()
    {
        Application.OpenURL(mUpdateURL);
    }

    private void OnOnline()
    {
        // Same test the model applies before starting channel self-update on its own; this lets
        // the player trigger it again.
        if ((string)mData["is_update_flag"] == "1")
        {
            if ((string)mData["is_force_update_flag"] != string.Empty && (string)mData["is_update_sdk"] != string.Empty)
            {
                //渠道自更新
                mModel.AppUpdate(mData);
            }
        }
    }

    //确定
    private void OnConfirm()
    {
        
        // Fetches the regular notice again. The reply goes to OnOpen, which removes the popup once
        // no stop and no update are reported.
        mModel.OnPreAnnouncement();
    }

    private void OnClose()
    {
        PopupManager.RemovePopup(gameObject, true);
    }
}
