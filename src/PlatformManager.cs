using System;
using System.IO;
using Mono.Xml;
using UnityEngine;

/// <summary>
/// The game's side of the channel SDK. The build's target is the target attribute of the shipped
/// Channel/Config.xml (a PlatformTarget name, None when absent). Target None has no SDK bridge: then
/// every call here does nothing and the game logs in with its own accounts.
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
    /// Sets Config.Target at once, as the login screen reads it right after. The bridges of the other
    /// targets come with their own issue.
    /// </summary>
    public void Initialize()
    {
        SecurityParser parser = new SecurityParser();
        parser.LoadXml(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Channel/Config.xml")));
        string target = parser.ToXml().Attribute("target");
        Config.Target = target == null ? PlatformTarget.None : (PlatformTarget)Enum.Parse(typeof(PlatformTarget), target);
    }

    public void Login(string type)
    {
        if (mPlatform != null)
        {
            mPlatform.U3DSDKLogin(type);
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
