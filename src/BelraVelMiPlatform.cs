/*
 * Connects the game to an Android store SDK through Java calls on the current Unity activity,
 * whose answers return as comma-separated strings to the private U3D_ callbacks. Start gets the
 * activity and begins native init, and the init callback stores device fields reused by login and
 * tracking. A successful login raises "Sdk_Login" on the handler with session id, user id and
 * those fields. Logout passes the raw string on as "Sdk_Logout", and pay results are only logged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityPlugins;

public class BelraVelMiPlatform : MonoBehaviour, IPlatform
{
    private static string NAME = "BelraVelMiPlatform";

    private TypeEventHandler mHandler;

    private AndroidJavaObject activity;

    /// <summary>
    /// Unity calls Start only on a later frame, so activity is null until then and native calls
    /// made right after Create fail.
    /// </summary>
    public static BelraVelMiPlatform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        DontDestroyOnLoad(go);

        BelraVelMiPlatform platform = go.AddComponent<BelraVelMiPlatform>();

        return platform;
    }

    private bool isInit = false;
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;

    void Start()
    {
        Logger.Log("启动YaoWanMiPlatform！！！");

        // Keeps the object's name as NAME, since UnitySendMessage from Java finds its target by
        // GameObject name.
        name = NAME;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("U3DSDKInit");
    }

    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown("escape"))
            {
                activity.Call("U3DSDKExit");
            }
        }
    }

    /// <summary>
    /// Needs at least nine fields; status 1 stores fields 2 to 8 in order, udid through mac. Any
    /// other status only logs, and a non-numeric status makes int.Parse throw.
    /// </summary>
    private void U3D_initCallBack(string data)
    {
        string[] dataArr = data.Split(',');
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
    /// Field 2 is the session id and field 3 the user id; for "1,ok,s9,u4" sessionId is "s9" and
    /// userId "u4". Without a handler the login is dropped, not kept.
    /// </summary>
    private void U3D_loginCallBack(string data)
    {
        string[] dataArr = data.Split(',');
        if (int.Parse(dataArr[0]) == 1)
        {
            ASObject args = new ASObject();
            args["sessionId"] = dataArr[2];
            args["userId"] = dataArr[3];
            args["platform_id"] = Config.Platform;
            args["udid"] = udid;
            args["appid"] = appid;
            args["versionid"] = versionid;
            args["apptype"] = apptype;
            args["devicetype"] = devicetype;
            args["deviceversion"] = deviceversion;
            args["mac"] = mac;
            args["channel_id"] = Config.Channel;

            if (mHandler != null)
            {
                mHandler("Sdk_Login", args);
            }

            Logger.Log("U3D_loginCallBack---" + dataArr[1]);
        }
        else
        {
            Logger.Log("U3D_loginCallBack 登录回调异常！");
        }
    }
    private void U3D_payCallBack(string data)
    {
        string[] array = data.Split(',');
        if (int.Parse(array[0]) == 1)
        {
            Logger.Log("U3D_payCallBack---" + array[1]);
        }
        else
        {
            Logger.Log("U3D_payCallBack 充值回调异常！");
        }
    }
    /// <summary>
    /// Passes the raw string, not an ASObject, to the handler.
    /// </summary>
    private void U3D_logoutCallBack(string data)
    {
        string[] dataArr = data.Split(',');
        if (int.Parse(dataArr[0]) == 1)
        {
            if (mHandler != null)
            {
                mHandler("Sdk_Logout", data);
            }

            Logger.Log("U3D_logoutCallBack---" + dataArr[1]);
        }
        else
        {
            Logger.Log("U3D_logoutCallBack 注销回调异常！");
        }
    }

    #region IPlatform
    public TypeEventHandler Handler
    {
        set
        {
            if (mHandler != value)
            {
                mHandler = value;
            }
        }
    }

    /// <summary>
    /// Sets the target once; the native init is started by Start, not here.
    /// </summary>
    public void U3DSDKInit()
    {
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.BelraVelMi;
        }
    }

    public void U3DSDKLogin(string loginType = "")
    {
        activity.Call("U3DSDKLogin");
    }

    /// <summary>
    /// parameter is not used, and user and channel must be loaded. The last field is role, server
    /// and TimeHelper time joined by underscores, then gold, VIP level, level, family name,
    /// nickname and channel name after commas. Role 1001, server 3, gold 50, VIP 2, level 30,
    /// family "F", nickname "N" and channel "C" give "1001_3_&lt;time&gt;,50,2,30,F,N,C".
    /// </summary>
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        UserValue user = GlobalModel.GetUser();
        ChannelValue channel = ModelManager.GetModel<LoginModel>().ChannelValue;

        string[] args = new string[4];
        args[0] = paramPrice.ToString();
        args[1] = paramServerCode.ToString();
        args[2] = roleId.ToString();
        args[3] = roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(System.DateTime.Now) + "," + user.gold + "," + user.vip_lv + "," + user.level + "," + user.family_name + "," + user.nickname + "," + channel.name;
        activity.Call("U3DSDKPay", args);
    }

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
    }

    /// <summary>
    /// Only type 0 posts, and other types do nothing. The sign hashes appid, udid and a fixed
    /// string with no separators.
    /// </summary>
    public void U3DTracking(int type = 0)
    {
        switch (type)
        {
            case 0:
                IDictionary<string, string> form = new Dictionary<string, string>();
                form.Add("appid", Config.AppID);
                form.Add("udid", udid);
                form.Add("sign", MD5.Sum(Config.AppID + udid + "YOUR_TRACKING_SECRET"));
                form.Add("channel_id", Config.Channel);
                form.Add("deviceType", devicetype);
                form.Add("server_id", "0");
                string url = "http://stats.example/ios_http.php";
                HttpHelper.CreatePostHttpResponse(url, form, new EventHandler(TrackCallback), 2000);
                break;
        }
    }

    /// <summary>
    /// Only logs; the response body is not read.
    /// </summary>
    void TrackCallback(object data)
    {
        Logger.Log("追踪统计！");
    }

    /// <summary>
    /// Forwards the five values in parameter order, ints as decimal strings.
    /// </summary>
    public void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "")
    {
        string[] args = new string[5];
        args[0] = updateType.ToString();
        args[1] = versionId;
        args[2] = updateUrl;
        args[3] = isUpdate.ToString();
        args[4] = downloadUrl;
        activity.Call("U3DAppUpdate", args);
    }
    #endregion
}
