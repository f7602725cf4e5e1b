/// <summary>
/// A channel SDK bridge (the BelraVel*Platform scripts): PlatformManager hands the game's calls on to
/// the bridge of the build.
/// </summary>
public interface IPlatform
{
    void U3DSDKLogin(string loginType = "");
    void U3DSDKExtraFuntion(string arg = "");
    void U3DTracking(int type = 0);
    void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "");
}
