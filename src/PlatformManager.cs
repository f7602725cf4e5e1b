using System;
using System.IO;
using Mono.Xml;
using UnityEngine;

/// <summary>
/// The game's side of the channel SDK. The build's target is the target attribute of the shipped
/// Channel/Config.xml (a PlatformTarget name, None when absent). Initialize makes the SDK bridge of that
/// target; a target without a bridge (None and the others) has none: then every call here does nothing
/// and the game logs in with its own accounts.
/// </summary>
public class PlatformManager
{
    private static PlatformManager mInstance;

    /// <summary>
    /// Gets the SDK's answers ("Sdk_Login", "Sdk_Logout", "Sdk_Pay").
    /// </summary>
    public TypeEventHandler Callback;

    private IPlatform mPlatform;

    public static PlatformManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new PlatformManager();
        }
        return mInstance;
    }

    /// <summary>
    /// Sets Config.Target at once, as the login screen reads it right after, then makes the target's
    /// bridge, once: it outlives the scenes, so a return to the login screen keeps it (Unity's rule: a
    /// destroyed bridge compares equal to null, and a new one is made).
    /// </summary>
    public void Initialize()
    {
        SecurityParser parser = new SecurityParser();
        parser.LoadXml(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Channel/Config.xml")));
        string target = parser.ToXml().Attribute("target");
        Config.Target = target == null ? PlatformTarget.None : (PlatformTarget)Enum.Parse(typeof(PlatformTarget), target);

        if ((mPlatform as UnityEngine.Object) == null)
        {
            mPlatform = CreatePlatform(Config.Target);
            if (mPlatform != null)
            {
                mPlatform.Handler = OnPlatformCallback;
                mPlatform.U3DSDKInit();
            }
        }
    }

    private static IPlatform CreatePlatform(PlatformTarget target)
    {
        switch (target)
        {
            case PlatformTarget.BelraVel:
                return BelraVelPlatform.Create();
            case PlatformTarget.BelraVelAnzhi:
                return BelraVelAnzhiPlatform.Create();
            case PlatformTarget.BelraVelBaidu:
                return BelraVelBaiduPlatform.Create();
            case PlatformTarget.BelraVelDownjoy:
                return BelraVelDownjoyPlatform.Create();
            case PlatformTarget.BelraVelLenovo:
                return BelraVelLenovoPlatform.Create();
            case PlatformTarget.BelraVelMi:
                return BelraVelMiPlatform.Create();
            case PlatformTarget.BelraVelMuZhiWan:
                return BelraVelMuzhiwanPlatform.Create();
            case PlatformTarget.BelraVelOppo:
                return BelraVelOppoPlatform.Create();
            case PlatformTarget.BelraVelQihoo360:
                return BelraVelQihoo360Platform.Create();
        }
        return null;
    }

    /// <summary>
    /// The bridge's Handler: hands the answer to whoever holds Callback now.
    /// </summary>
    private void OnPlatformCallback(string type, object data)
    {
        if (Callback != null)
        {
            Callback(type, data);
        }
    }

    public void Login(string type)
    {
        if (mPlatform != null)
        {
            mPlatform.U3DSDKLogin(type);
        }
    }

    public void Logout()
    {
        if (mPlatform != null)
        {
            mPlatform.U3DSDKLogout();
        }
    }

    public void Pay(double price, int serverCode, int roleId, string parameter)
    {
        if (mPlatform != null)
        {
            mPlatform.U3DSDKPay(price, serverCode, roleId, parameter);
        }
    }

    public void Center()
    {
        if (mPlatform != null)
        {
            mPlatform.U3DSDKCenter();
        }
    }

    public void Tracking(int type)
    {
        if (mPlatform != null)
        {
            mPlatform.U3DTracking(type);
        }
    }

    public void ExtraFunction(string arg)
    {
        if (mPlatform != null)
        {
            mPlatform.U3DSDKExtraFuntion(arg);
        }
    }

    public void AppUpdate(int updateType, string versionId, string updateUrl, int isUpdate, string downloadUrl)
    {
        if (mPlatform != null)
        {
            mPlatform.U3DAppUpdate(updateType, versionId, updateUrl, isUpdate, downloadUrl);
        }
    }
}
