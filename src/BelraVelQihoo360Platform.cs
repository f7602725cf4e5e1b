/*
 * Connects the game to an Android store SDK through Java calls on the current Unity activity, with
 * answers arriving as comma-separated strings at the private U3D_ callbacks. Login runs ahead of
 * the game: Start begins native init, and a successful init callback stores the device fields and
 * at once asks the store to log in. The login answer is kept in loginArgs and handed to the
 * handler when U3DSDKLogin is called, or at once if the game already asked. A successful logout
 * drops it, so the next request goes back to the store.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityPlugins;

public class BelraVelQihoo360Platform : MonoBehaviour, IPlatform
{
    private static string NAME = "BelraVelQihoo360Platform";

    private TypeEventHandler mHandler;

    private AndroidJavaObject activity;

    /// <summary>
    /// Holds the last successful login. It is null before the first one and after a logout, which
    /// decides whether U3DSDKLogin asks the store or replays.
    /// </summary>
    private ASObject loginArgs;

    /// <summary>
    /// Set while the game waits for a login that the store has not answered yet.
    /// </summary>
    private bool isLoginAsked = false;

    /// <summary>
    /// activity is only set in Start on a later frame, so native calls made before then fail.
    /// </summary>
    public static BelraVelQihoo360Platform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        DontDestroyOnLoad(go);

        BelraVelQihoo360Platform platform = go.AddComponent<BelraVelQihoo360Platform>();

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
        Logger.Log("启动YaoWanQihoo360Platform！！！");

        // UnitySendMessage reaches the callbacks by GameObject name, so the name must stay NAME.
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
    /// Needs at least nine fields, status first and message second; fields 2 to 8 fill udid through
    /// mac. A non-numeric status throws.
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

            // Asks for login as soon as init succeeds, so the session can be held before the game
            // asks for it; a failed init never starts it.
            activity.Call("U3DSDKLogin");

            Logger.Log("U3D_initCallBack---" + dataArr[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }
    /// <summary>
    /// Stores the login, with the session id from field 2. If the game is waiting for it, it is
    /// handed on at once; else the game gets it when it calls U3DSDKLogin.
    /// </summary>
    private void U3D_loginCallBack(string data)
    {
        string[] dataArr = data.Split(',');
        if (int.Parse(dataArr[0]) == 1)
        {
            // A new success replaces any held login.
            loginArgs = new ASObject();
            loginArgs["sessionId"] = dataArr[2];
            loginArgs["platform_id"] = Config.Platform;
            loginArgs["udid"] = udid;
            loginArgs["appid"] = appid;
            loginArgs["versionid"] = versionid;
            loginArgs["apptype"] = apptype;
            loginArgs["devicetype"] = devicetype;
            loginArgs["deviceversion"] = deviceversion;
            loginArgs["mac"] = mac;
            loginArgs["channel_id"] = Config.Channel;

            // If the game called U3DSDKLogin before the answer, isLoginAsked is true. The answer
            // lands here, clears the flag and calls U3DSDKLogin, which now finds loginArgs and
            // raises "Sdk_Login". A failed answer leaves the flag set for the next success.
            if (isLoginAsked)
            {
                isLoginAsked = false;
                U3DSDKLogin();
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
    private void U3D_logoutCallBack(string data)
    {
        string[] dataArr = data.Split(',');
        if (int.Parse(dataArr[0]) == 1)
        {
            // Dropped before the event, so a listener that logs in again from it reaches the
            // store, not the old session.
            loginArgs = null;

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
    /// Sets the target once; native init starts in Start.
    /// </summary>
    public void U3DSDKInit()
    {
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.BelraVelQihoo360;
        }
    }

    /// <summary>
    /// If a login is held, it is replayed to the handler and the store is not called; else the store
    /// is asked and its answer is handed on when it comes. Calling this twice sends the same session
    /// twice. With no handler set, nothing is sent and the login stays held.
    /// </summary>
    public void U3DSDKLogin(string loginType = "")
    {
        if (loginArgs == null)
        {
            isLoginAsked = true;
            activity.Call("U3DSDKLogin");
        }
        else
        {
            if (mHandler != null)
            {
                mHandler("Sdk_Login", loginArgs);
            }
        }
    }

    /// <summary>
    /// A user must be loaded. The last field is role, server and TimeHelper time joined by
    /// underscores, then parameter and the user's nickname after commas. Role 1001, server 3,
    /// parameter "p" and nickname "N" give "1001_3_&lt;time&gt;,p,N".
    /// </summary>
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        UserValue user = GlobalModel.GetUser();

        string[] args = new string[4];
        args[0] = paramPrice.ToString();
        args[1] = paramServerCode.ToString();
        args[2] = roleId.ToString();
        args[3] = roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(System.DateTime.Now) + "," + parameter + "," + user.nickname;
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
    /// Only type 0 posts. The sign is MD5.Sum of appid, udid and a fixed string, with udid empty
    /// before init succeeds.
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

    void TrackCallback(object data)
    {
        Logger.Log("追踪统计！");
    }

    /// <summary>
    /// Forwards the five values in order, ints as decimal strings.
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
