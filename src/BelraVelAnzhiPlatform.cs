/*
 * Connects the game to a channel SDK on Android: it calls named methods on the current Unity
 * activity and turns the SDK's comma-separated replies into game events. Create builds a
 * persistent GameObject that holds the component. Start then fetches the activity and asks it to
 * initialise, so every outgoing call needs Start to have run first. The init reply fills the
 * device fields, and the login reply and the tracking request later reuse them. Successful login
 * and logout replies go to the handler set through Handler, as Sdk_Login and Sdk_Logout.
 */
using System.Collections.Generic;
using UnityEngine;

public class BelraVelAnzhiPlatform : MonoBehaviour, IPlatform
{
    /// <summary>
    /// Create and Start both give the GameObject this name, so it carries it even if something
    /// renamed it in between.
    /// </summary>
    private static string NAME = "BelraVelAnzhiPlatform";
    private TypeEventHandler mHandler;

    /// <summary>
    /// Device details from a successful init reply. Each one stays empty until that reply arrives,
    /// and login and tracking send them as they are.
    /// </summary>
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;

    /// <summary>
    /// The hosting Android activity. It is null until Start assigns it, and every method that calls
    /// into the SDK depends on it.
    /// </summary>
    private AndroidJavaObject activity;
    /// <summary>
    /// 是否已经初始化。
    /// </summary>
    private bool isInit = false;

    public static BelraVelAnzhiPlatform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        // Keeps the object, and with it the target of the SDK replies, alive across scene loads.
        DontDestroyOnLoad(go);
        BelraVelAnzhiPlatform platform = go.AddComponent<BelraVelAnzhiPlatform>();
        return platform;
    }

    void Start()
    {
        Logger.Log("启动YaoWanAnzhiPlatform！！！");
        name = NAME;
        // Reads UnityPlayer.currentActivity, the activity that hosts the Unity player, and then
        // asks it to start the SDK.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("U3DSDKInit");
    }

    void Update()
    {
        // On Android the Escape key is the back button. On any other platform nothing is sent.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            activity.Call("U3DSDKExit");
        }
    }

    // *******************************************//
    // SDK主Activity返回给U3D的初始化成功回调方法 //
    // *******************************************//
    private void U3D_initCallBack(string data)
    {
        // Expected layout: status, message, then udid, appid, versionid, apptype, devicetype,
        // deviceversion and mac at indices 2 to 8. For example "1,ok,u1,a1,v1,t1,d1,dv1,m1" sets
        // udid to u1 and mac to m1.
        string[] dataArr = data.Split(',');

        // Only status 1 stores the fields; any other integer leaves the earlier values in place. A
        // non-numeric status makes int.Parse throw, and so does indexing a success reply that has
        // fewer than nine fields.
        if (int.Parse(dataArr[0]) == 1)
        {
            udid = dataArr[2];
            appid = dataArr[3];
            versionid = dataArr[4];
            apptype = dataArr[5];
            devicetype = dataArr[6];
            deviceversion = dataArr[7];
            mac = dataArr[8];
            Logger.Log("U3D_initCallBack---" + dataArr[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }

    /// <summary>
    /// SDK主Activity返回给U3D的登录成功回调方法。
    /// </summary>
    /// <param name="data"></param>
    private void U3D_loginCallBack(string data)
    {
        string[] dataArr = data.Split(',');

        if (int.Parse(dataArr[0]) == 1)
        {
            // Only index 2, the token, is read from this reply. userId goes out empty, and the
            // other entries come from the stored init fields and Config.
            ASObject param = new ASObject();
            param["sessionId"] = dataArr[2]; // 用户的token
            param["platform_id"] = Config.Platform; // 平台号
            param["userId"] = string.Empty;

            param["udid"] = udid;
            param["appid"] = appid;
            param["versionid"] = versionid;
            param["apptype"] = apptype;
            param["devicetype"] = devicetype;
            param["deviceversion"] = deviceversion;
            param["mac"] = mac;
            param["channel_id"] = Config.Channel; // 渠道号

            // If no handler is set, the login is only logged and the game hears nothing.
            if (mHandler != null)
            {
                mHandler.Invoke("Sdk_Login", param);
            }
            Logger.Log("U3D_loginCallBack---" + dataArr[1]);
        }
        else
        {
            Logger.Log("U3D_loginCallBack 登录回调异常！");
        }
    }

    /// <summary>
    /// SDK主Activity返回给U3D的充值成功回调方法。
    /// </summary>
    /// <param name="data"></param>
    private void U3D_payCallBack(string data)
    {
        // Payment replies are only logged; neither outcome sends an event to the handler.
        string[] dataArr = data.Split(',');
        if (int.Parse(dataArr[0]) == 1)
        {
            Logger.Log("U3D_payCallBack---" + dataArr[1]);
        }
        else
        {
            Logger.Log("U3D_payCallBack 充值回调异常！");
        }
    }

    // **********************************************//
    // SDK主Activity返回给U3D的onActivity注销回调方法 //
    // **********************************************//
    private void U3D_logoutCallBack(string data)
    {
        string[] dataArr = data.Split(',');
        if (int.Parse(dataArr[0]) == 1)
        {
            if (mHandler != null)
            {
                // Unlike login, the raw reply string is passed on without parsing.
                mHandler.Invoke("Sdk_Logout", data);
            }
            Logger.Log("U3D_logoutCallBack---" + dataArr[1]);
        }
        else
        {
            Logger.Log("U3D_logoutCallBack 注销回调异常！");
        }
    }

    public TypeEventHandler Handler
    {
        // Write-only, with no getter. Assigning null clears the handler, and later callbacks then
        // only log.
        set
        {
            if (mHandler != value)
            {
                mHandler = value;
            }
        }
    }

    /// <summary>
    /// 初始化SDK
    /// </summary>
    public void U3DSDKInit()
    {
        // Sets the target only once. The SDK itself is started from Start, not here.
        if (!isInit)
        {
            isInit = true;

            Config.Target = PlatformTarget.BelraVelAnzhi;
        }
    }

    /// <summary>
    /// 登录
    /// </summary>
    public void U3DSDKLogin(string loginType = "")
    {
        activity.Call("U3DSDKLogin");
    }

    /// <summary>
    /// Pay
    /// </summary>
    /// <param name="paramPrice">Param price.</param>
    /// <param name="paramServerCode">Param server code.</param>
    /// <param name="roleId">Param role identifier.</param>
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        // The fourth argument is an order string: role id, server code and the TimeHelper time
        // joined by underscores. For roleId 1001 on server 5 it is "1001_5_" followed by that time
        // value.
        activity.Call("U3DSDKPay", paramPrice.ToString(), paramServerCode.ToString(), roleId.ToString(), roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(System.DateTime.Now));
    }

    /// <summary>
    /// 切换账号
    /// </summary>
	public void U3DSDKCenter()
    {
        activity.Call("U3DSDKCenter");
    }

    public void U3DSDKLogout()
    {
        activity.Call("U3DSDKLogout");
    }

    public void U3DSDKExtraFuntion(string arg = "")
    {
        UserValue user = GlobalModel.GetUser();
        ChannelValue channel = ModelManager.GetModel<LoginModel>().ChannelValue;
        // Four fields: the fixed leading tag, channel id, nickname, level. A comma in the nickname
        // goes as a full-width one, so the level keeps its place.
        activity.Call("U3DSDKExtraFuntion", "HSL," + channel.id + "," + user.nickname.Replace(",", "，") + "," + user.level);
    }

    //==================================================
    // User defined method
    //==================================================
    public void U3DTracking(int type = 0)
    {
        // Only type 0 posts anything; any other value leaves the switch with no effect.
        switch (type)
        {
            case 0: /* 初始化 */
                IDictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
                parameters.Add("appid", Config.AppID);
                parameters.Add("udid", udid);
                // The sign is the MD5 of app id, udid and key joined with no separator, so it
                // depends on the init reply having set udid first.
                parameters.Add("sign", MD5.Sum(Config.AppID + udid + "YOUR_SIGN_KEY"));
                parameters.Add("channel_id", Config.Channel);
                parameters.Add("deviceType", devicetype);
                parameters.Add("server_id", "0");
                string url = "http://tracking.example/ios_http.php";
                HttpHelper.CreatePostHttpResponse(url, parameters, new EventHandler(TrackCallback), 2000);
                break;
        }
    }

    private void TrackCallback(object data)
    {
        // The response content is ignored; a log line is all that happens.
        Logger.Log("追踪统计！");
    }

    /// <summary>
    /// App update.
    /// </summary>
    /// <param name="updateType">Update type.</param>
    /// <param name="versionId">Param version identifier.</param>
    /// <param name="updateUrl">Parameter update URL.</param>
    /// <param name="isUpdate">Param is update.</param>
    /// <param name="downloadUrl">Download URL.</param>
    public void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "")
    {
        // The integers are turned into strings, so the activity receives five string arguments.
        activity.Call("U3DAppUpdate", updateType.ToString(), versionId, updateUrl, isUpdate.ToString(), downloadUrl);
    }
}
