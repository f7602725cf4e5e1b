/*
 * Wraps a channel SDK that lives in the Android activity so the game can drive it from Unity.
 * Calls go out by method name on the activity, and replies come back as comma-separated strings,
 * which the callbacks split by position. Create makes a GameObject kept across scenes. Start,
 * which must precede every other SDK call, fetches the activity and starts the SDK. A successful
 * init reply supplies device details, which the login event and the tracking post reuse. App pause
 * and resume are forwarded too, and the handler receives Sdk_Login and Sdk_Logout.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 渠道平台。
/// </summary>
public class BelraVelDownjoyPlatform : MonoBehaviour, IPlatform
{
    /// <summary>
    /// Used as the GameObject name in both Create and Start.
    /// </summary>
    private static string NAME = "BelraVelDownjoyPlatform";
    private TypeEventHandler mHandler;

    /// <summary>
    /// Set together by a successful init reply. Login and tracking read them, and they stay empty
    /// until then.
    /// </summary>
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;

    /// <summary>
    /// Assigned in Start. Any SDK call made earlier has no activity to call.
    /// </summary>
    private AndroidJavaObject activity;
    /// <summary>
    /// 是否已经初始化。
    /// </summary>
    private bool isInit = false;

    public static BelraVelDownjoyPlatform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        // Survives scene loads, so the SDK replies keep a component to land on.
        DontDestroyOnLoad(go);
        BelraVelDownjoyPlatform platform = go.AddComponent<BelraVelDownjoyPlatform>();
        return platform;
    }

    void Start()
    {
        Logger.Log("启动YaoWanDownjoyPlatform！！！");
        name = NAME;
        // UnityPlayer.currentActivity gives the activity running Unity, and the SDK start request
        // follows on it.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("U3DSDKInit");
    }

    void Update()
    {
        // Handles the Android back button, which arrives as Escape, and does so only on Android.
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
        // Positions: 0 status, 1 message, 2 udid, 3 appid, 4 versionid, 5 apptype, 6 devicetype, 7
        // deviceversion, 8 mac. "1,ok,u,a,v,t,d,dv,m" would set appid to a.
        string[] dataArr = data.Split(',');

        // Only status 1 writes the fields; other statuses leave them unchanged. A non-integer
        // status, or a success reply with fewer than nine fields, throws.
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

        // The token is at index 2 and the user id at index 3. The other entries are copied from
        // the init fields and Config.
        if (int.Parse(dataArr[0]) == 1)
        {
            ASObject param = new ASObject();
            param["sessionId"] = dataArr[2]; // 用户的token
            param["platform_id"] = Config.Platform; // 平台号
            param["userId"] = dataArr[3]; //用户ID

            param["udid"] = udid;
            param["appid"] = appid;
            param["versionid"] = versionid;
            param["apptype"] = apptype;
            param["devicetype"] = devicetype;
            param["deviceversion"] = deviceversion;
            param["mac"] = mac;
            param["channel_id"] = Config.Channel; // 渠道号

            // With no handler, the event is dropped after logging.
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
        // The payment result is logged and nothing more.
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
                // The handler gets the unparsed reply string.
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
        // There is no getter. Assigning null silences every later event.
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
        // Only the first call sets Config.Target; the SDK start request is made in Start.
        if (!isInit)
        {
            isInit = true;

            Config.Target = PlatformTarget.BelraVelDownjoy;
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
        // The order string is role id, server code and TimeHelper time joined by "_", followed by
        // ",元宝". roleId 1001 and server 5 give "1001_5_", the time value, then ",元宝", so the
        // fourth argument holds two comma-separated fields.
        activity.Call("U3DSDKPay", paramPrice.ToString(), paramServerCode.ToString(), roleId.ToString(), roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(System.DateTime.Now) + ",元宝");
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
        // Five fields: user id, nickname, level, channel id, channel name. A comma in the nickname
        // goes as a full-width one, so the fields after it keep their places.
        activity.Call("U3DSDKExtraFuntion", user.id + "," + user.nickname.Replace(",", "，") + "," + user.level + "," + channel.id + "," + channel.name);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // pauseStatus true, when going into the background, sends U3DOnPause; false, on return,
        // sends U3DOnResume.
        if (pauseStatus)
        {
            activity.Call("U3DOnPause");
        }
        else
        {
            activity.Call("U3DOnResume");
        }
    }

    //==================================================
    // User defined method
    //==================================================
    public void U3DTracking(int type = 0)
    {
        // Type 0 is the only case; anything else does nothing.
        switch (type)
        {
            case 0: /* 初始化 */
                IDictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
                parameters.Add("appid", Config.AppID);
                parameters.Add("udid", udid);
                // The sign covers app id, udid and key concatenated. udid is empty unless the init
                // reply has already succeeded.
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
        // The callback only logs and ignores the response.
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
        // All five values reach the activity as strings.
        activity.Call("U3DAppUpdate", updateType.ToString(), versionId, updateUrl, isUpdate.ToString(), downloadUrl);
    }
}
