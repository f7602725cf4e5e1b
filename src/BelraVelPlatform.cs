/*
 * Drives a channel SDK from Unity through the Android activity that hosts the player. Requests go
 * out as named calls on that activity, and replies come back as comma-separated strings split by
 * position in the private callbacks. Create sets up a GameObject that outlives scene changes.
 * Start fetches the activity and starts the SDK, so other calls rely on it having run. The init
 * reply supplies device fields for the login event and the tracking post. This variant reads user
 * id, name and token from the login reply, and its extra call has a separate bind form.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 渠道平台。
/// </summary>
public class BelraVelPlatform : MonoBehaviour, IPlatform
{
    /// <summary>
    /// Name set on the GameObject by Create and again by Start.
    /// </summary>
    private static string NAME = "BelraVelPlatform";
    private TypeEventHandler mHandler;

    /// <summary>
    /// Device details that only a successful init reply sets. Before that they are empty strings,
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
    /// Null until Start fetches it; every SDK call uses it.
    /// </summary>
    private AndroidJavaObject activity;
    /// <summary>
    /// 是否已经初始化。
    /// </summary>
    private bool isInit = false;

    public static BelraVelPlatform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        // Keeps the component alive across scene loads for the SDK replies.
        DontDestroyOnLoad(go);
        BelraVelPlatform platform = go.AddComponent<BelraVelPlatform>();
        return platform;
    }

    void Start()
    {
        Logger.Log("启动YaoWanPlatform！！！");
        name = NAME;
        // Fetches the activity that hosts the Unity player, then asks it to start the SDK.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("U3DSDKInit");
    }

    void Update()
    {
        // Only on Android, where the back button arrives as Escape, is the exit request sent.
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
        // Layout: status, message, then seven device fields at indices 2 to 8 in the order they
        // are assigned below. For "1,ok,u,a,v,t,d,dv,m", versionid becomes v.
        string[] dataArr = data.Split(',');

        // Only status 1 stores the fields; other statuses keep the old values. A non-integer
        // status, or a success reply shorter than nine fields, throws.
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

        // This login reply is status, message, userId, userName, sessionId. For "1,ok,42,bob,tk",
        // userId is 42 and the token is tk. A name containing a comma would push the token to
        // index 5.
        if (int.Parse(dataArr[0]) == 1)
        {
            ASObject param = new ASObject();
            param["userId"] = dataArr[2]; //用户ID
            param["userName"] = dataArr[3];//用户Name
            param["sessionId"] = dataArr[4]; // 用户的token
            param["platform_id"] = Config.Platform; // 平台号

            param["udid"] = udid;
            param["appid"] = appid;
            param["versionid"] = versionid;
            param["apptype"] = apptype;
            param["devicetype"] = devicetype;
            param["deviceversion"] = deviceversion;
            param["mac"] = mac;
            param["channel_id"] = Config.Channel; // 渠道号

            // With no handler set, a successful login is only logged.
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
        // Payment replies are logged on both branches and raise no event.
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
                // The raw reply, not a parsed object, is what the handler receives.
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
        // Write-only; setting null means later callbacks only log.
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
        // Sets Config.Target once; the SDK itself starts from Start.
        if (!isInit)
        {
            isInit = true;

            Config.Target = PlatformTarget.BelraVel;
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
        // The order string role id_server code_TimeHelper time is followed by four commas, so the
        // fourth argument ends in four empty comma-separated fields. roleId 1001 on server 5 gives
        // "1001_5_", the time value, then ",,,,".
        activity.Call("U3DSDKPay", paramPrice.ToString(), paramServerCode.ToString(), roleId.ToString(), roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(System.DateTime.Now) + ",,,,");
    }

    /// <summary>
    /// 切换账号
    /// </summary>
	public void U3DSDKCenter()
    {
    }

    public void U3DSDKLogout()
    {
        activity.Call("U3DSDKLogout");
    }

    public void U3DSDKExtraFuntion(string arg = "")
    {
        // For "bind", the first field is the word bind and the other six are zeros, seven fields
        // in all, the same count as the game-entry form.
        if (arg == "bind")
        {
            activity.Call("U3DSDKExtraFuntion", arg + ",0,0,0,0,0,0");
        }
        else
        {
            LoginModel login = ModelManager.GetModel<LoginModel>();
            ChannelValue channel = login.ChannelValue;
            UserValue user = GlobalModel.GetUser();
            // Seven fields: 0, server_id, channel name, user id, nickname, level, then 进入游戏. A comma
            // in the nickname goes as a full-width one; a comma in the channel name shifts the later fields.
            activity.Call("U3DSDKExtraFuntion", "0," + login.Parameter.server_id + "," + channel.name + "," + user.id + "," + user.nickname.Replace(",", "，") + "," + user.level + ",进入游戏");
        }
    }

    //==================================================
    // User defined method
    //==================================================
    public void U3DTracking(int type = 0)
    {
        // Only type 0 sends anything; other values have no effect.
        switch (type)
        {
            case 0: /* 初始化 */
                IDictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
                parameters.Add("appid", Config.AppID);
                parameters.Add("udid", udid);
                // MD5 over app id, udid and key with no separator. It uses whatever udid the init
                // reply stored, or an empty one if no reply has arrived yet.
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
        // The response is ignored apart from a log line.
        Logger.Log("追踪统计！");
    }

    // ***************//
    // 更新游戏
    // ***************//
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
        // The two integers are turned into strings, so all five arguments arrive as strings.
        activity.Call("U3DAppUpdate", updateType.ToString(), versionId, updateUrl, isUpdate.ToString(), downloadUrl);
    }
}
