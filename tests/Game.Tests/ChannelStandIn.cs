using System.Text;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// A player of a channel build: the login stand-in's data, the server list under the channel's own
/// address, and a copy of the shipped settings (Channel/Config.xml) with the channel's target, which
/// Application.streamingAssetsPath points at. The device side answers only through Player.Send.
/// </summary>
public static class ChannelStandIn
{
    public const string Init = "1,ok,udid-1,app-1,v1,t1,phone,4.4,mac-1";

    private static readonly string mShipped = Application.streamingAssetsPath;
    private static string mSettings;

    /// <summary>
    /// The folder of the channel's server list (AssetURI.GetChannelXmlPath).
    /// </summary>
    public static string Store(PlatformTarget target)
    {
        switch (target)
        {
            case PlatformTarget.BelraVel: return "belravel";
            case PlatformTarget.BelraVelAnzhi: return "anzhi";
            case PlatformTarget.BelraVelBaidu: return "baidu";
            case PlatformTarget.BelraVelDownjoy: return "downjoy";
            case PlatformTarget.BelraVelLenovo: return "lenovo";
            case PlatformTarget.BelraVelMi: return "mi";
            case PlatformTarget.BelraVelMuZhiWan: return "muzhiwan";
            case PlatformTarget.BelraVelOppo: return "oppo";
            case PlatformTarget.BelraVelQihoo360: return "360";
        }
        throw new ArgumentException(target + " has no bridge");
    }

    /// <summary>
    /// Fresh data and settings for the target; returns the data folder.
    /// </summary>
    public static string Use(PlatformTarget target)
    {
        string data = LoginStandIn.Use();
        string folder = target == PlatformTarget.AppStore ? "iosappstore/dev" : "android/" + Store(target);
        LoginStandIn.Write(data, folder + "/1.0.0/channel.xml", File.ReadAllText(Path.Combine(data, "pc/temp/1.0.0/channel.xml")));
        LoginStandIn.Write(data, "ios_http.php", "ok");
        mSettings = Directory.CreateTempSubdirectory("channel-").FullName;
        string config = File.ReadAllText(Path.Combine(mShipped, "Channel/Config.xml"));
        LoginStandIn.Write(mSettings, "Channel/Config.xml", config.Replace("target=\"None\"", "target=\"" + target + "\""));
        Application.streamingAssetsPath = mSettings;
        return data;
    }

    /// <summary>
    /// The name of the target's bridge object, which the SDK's answers are sent to.
    /// </summary>
    public static string Bridge(PlatformTarget target)
    {
        return target == PlatformTarget.BelraVelMuZhiWan ? "BelraVelMuzhiwanPlatform" : target + "Platform";
    }

    /// <summary>
    /// The SDK's good init, then its login (Qihoo360 holds a login until asked, so there the login
    /// comes first and Enter hands it on), up to the city.
    /// </summary>
    public static void EnterMain(PlatformTarget target, string login)
    {
        string bridge = Bridge(target);
        Player.Send(bridge, "U3D_initCallBack", Init);
        if (target == PlatformTarget.BelraVelQihoo360)
        {
            Player.Send(bridge, "U3D_loginCallBack", login);
            Player.Click("Modules/Login/Bottom/EnterButton");
        }
        else
        {
            Player.Click("Modules/Login/Bottom/EnterButton");
            Player.Send(bridge, "U3D_loginCallBack", login);
        }
        if (!Player.RunUntil(() => LoginStandIn.Shown("Modules/Main/Name")))
        {
            throw new Exception("the city did not open:\n" + LoginStandIn.Output);
        }
    }

    /// <summary>
    /// The keys of the last request the server got whose log entry starts with prefix ("99-1 ", "POST
    /// /ios_http.php "), null when there is none: the AMF body's, or the form's.
    /// </summary>
    public static Dictionary<string, string> LastRequest(string prefix)
    {
        string entry = LoginStandIn.Requests().LastOrDefault(e => e.StartsWith(prefix));
        if (entry == null)
        {
            return null;
        }
        string body = entry.Substring(prefix.Length);
        Dictionary<string, string> keys = new Dictionary<string, string>();
        if (body.StartsWith("{"))
        {
            foreach (JsonProperty property in JsonDocument.Parse(body).RootElement.EnumerateObject())
            {
                keys[property.Name] = property.Value.ToString();
            }
        }
        else
        {
            foreach (string pair in body.Split('&'))
            {
                string[] parts = pair.Split('=');
                keys[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1].Replace('+', ' '));
            }
        }
        return keys;
    }

    /// <summary>
    /// The Java calls printed since mark (a length of LoginStandIn.Output).
    /// </summary>
    public static List<string> JavaCalls(int mark = 0)
    {
        return LoginStandIn.Output.ToString().Substring(mark).Split('\n')
            .Where(line => line.StartsWith("[android] com.unity3d.player.UnityPlayer.currentActivity."))
            .Select(line => line.Substring("[android] com.unity3d.player.UnityPlayer.currentActivity.".Length).TrimEnd('\r'))
            .ToList();
    }

    public static string Md5(string text)
    {
        return Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }

    /// <summary>
    /// Back to the shipped settings (target None) and a clean player.
    /// </summary>
    public static void Reset()
    {
        Application.streamingAssetsPath = mShipped;
        Config.Target = PlatformTarget.None;
        LoginStandIn.Reset();
        Directory.Delete(mSettings, true);
    }
}
