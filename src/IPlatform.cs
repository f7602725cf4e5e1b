/// <summary>
/// A channel SDK bridge (the BelraVel*Platform scripts): PlatformManager hands the game's calls on to
/// the bridge of the build, and the bridge hands the SDK's answers to its Handler.
/// </summary>
public interface IPlatform
{
    TypeEventHandler Handler { set; }

    void U3DSDKInit();
    void U3DSDKLogin(string loginType = "");
    void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "");
    void U3DSDKCenter();
    void U3DSDKLogout();
    void U3DSDKExtraFuntion(string arg = "");
    void U3DTracking(int type = 0);
    void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "");
}
