/// <summary>
/// Settings of the build and the running game.
/// </summary>
public static class Config
{
    public static PlatformTarget Target = PlatformTarget.None;  //build target, picks the channel list and SDK
    public static string Version = "1.0.0";                     //client version, part of the channel list address
    public static string AppID = "";                            //from Channel/Config.xml
    public static string Channel = "";                          //from Channel/Config.xml
    public static string Platform = "";                         //from Channel/Config.xml, sent as platform_id
    public static string Host = "";                             //host of the chosen server, for web and socket
    public static string XmlPath = "";                          //config bundle folder, from channel.xml datapath
    public static int XmlVersion = 0;                           //config bundle version, from channel.xml
    public static int ScriptVersion = 0;                        //script bundle version, from channel.xml
    public static int Timeout = 10;                             //seconds, from channel.xml
    public static bool IsShowVip = false;                       //from channel.xml vip
    public static bool IsLogined = false;                       //set once the player has entered the game
    public static bool IsDebugVersion = false;
    /// <summary>
    /// RealHeight and Aspect give the UI width: 640 × 1.5 = 960.
    /// </summary>
    public static int RealHeight = 640;                         //height of the UI root in pixels
    /// <summary>
    /// 960 / 640f divides as float and gives 1.5; with two ints it would truncate to 1.
    /// </summary>
    public static float Aspect = 960 / 640f;                    //width / height of the screen
}
