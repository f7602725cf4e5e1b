/*
 * Bridges the game to an Android store SDK hosted by the current Unity activity. Requests go out
 * as Java calls on that activity, and answers come back as comma-separated strings to the private
 * U3D_ callbacks. Start fetches the activity and runs the native init, whose callback stores
 * device fields that login and tracking reuse. A successful login raises "Sdk_Login" with an
 * ASObject on the handler, and logout forwards the raw string as "Sdk_Logout".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityPlugins;

public class BelraVelLenovoPlatform : MonoBehaviour, IPlatform
{
    private static string NAME = "BelraVelLenovoPlatform";

    private TypeEventHandler mHandler;

    private AndroidJavaObject activity;

    /// <summary>
    /// activity is only set in Start, which Unity runs on a later frame, so no native call works
    /// right after Create.
    /// </summary>
    public static BelraVelLenovoPlatform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        DontDestroyOnLoad(go);

        BelraVelLenovoPlatform platform = go.AddComponent<BelraVelLenovoPlatform>();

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
        Logger.Log("启动YaoWanLenovoPlatform！！！");

        // Messages sent from Java with UnitySendMessage find their object by name, so the
        // callbacks below rely on it staying NAME.
        name = NAME;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("U3DSDKInit");
    }

    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the back button reads as the escape key.
            if (Input.GetKeyDown("escape"))
            {
                activity.Call("U3DSDKExit");
            }
        }
    }

    /// <summary>
    /// Fields are status, message, then udid, appid, versionid, apptype, devicetype, deviceversion
    /// and mac. "1,ok,u1,a1,v1,t1,d1,dv1,m1" sets udid to "u1" and mac to "m1". A non-numeric
    /// status or fewer than nine fields throws, and a status other than 1 keeps the old values.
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
    /// Session id is field 2 and userId is sent empty. The device fields come from the last
    /// successful init and are empty if none came.
    /// </summary>
    private void U3D_loginCallBack(string data)
    {
        string[] dataArr = data.Split(',');
        if (int.Parse(dataArr[0]) == 1)
        {
            ASObject args = new ASObject();
            args["sessionId"] = dataArr[2];
            args["platform_id"] = Config.Platform;
            args["userId"] = string.Empty;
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
    /// The handler gets the raw string, not an ASObject.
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
    /// <summary>
    /// Write-only; null detaches it, and the callbacks then only log.
    /// </summary>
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
    /// Does not call the native init, which Start does; it only sets the target, once.
    /// </summary>
    public void U3DSDKInit()
    {
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.BelraVelLenovo;
        }
    }

    public void U3DSDKLogin(string loginType = "")
    {
        activity.Call("U3DSDKLogin");
    }

    /// <summary>
    /// Role 1001 on server 3 with parameter "p" makes the last field "1001_3_&lt;time&gt;,p", where
    /// &lt;time&gt; is TimeHelper's value for now.
    /// </summary>
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        string[] args = new string[4];
        args[0] = paramPrice.ToString();
        args[1] = paramServerCode.ToString();
        args[2] = roleId.ToString();
        args[3] = roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(System.DateTime.Now) + "," + parameter;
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

    /// <summary>
    /// arg is ignored, and the user and the LoginModel channel must already be loaded. Channel 5,
    /// nickname "a,b" and level 10 give "HSL,5,a，b,10".
    /// </summary>
    public void U3DSDKExtraFuntion(string arg = "")
    {
        UserValue user = GlobalModel.GetUser();
        ChannelValue channel = ModelManager.GetModel<LoginModel>().ChannelValue;

        string[] args = new string[1];
        // Fixed tag "HSL" followed by channel id, nickname and level, comma separated. A comma in
        // the nickname goes as a full-width one, so it adds no field.
        args[0] = "HSL," + channel.id + "," + user.nickname.Replace(",", "，") + "," + user.level;
        activity.Call("U3DSDKExtraFuntion", args);
    }

    /// <summary>
    /// Only type 0 acts. The sign is MD5.Sum of appid, udid and a fixed string joined directly, so
    /// before init udid adds nothing to it.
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
    /// The response is ignored.
    /// </summary>
    void TrackCallback(object data)
    {
        Logger.Log("追踪统计！");
    }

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
