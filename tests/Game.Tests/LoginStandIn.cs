using System.Runtime.CompilerServices;
using GameServer;
using UnityEngine;

/// <summary>
/// The game-server stand-in of the login tests. HttpClient reads HTTP_PROXY once per process, so one
/// server, started when the test assembly loads, answers the code's fixed host names for every test;
/// each login test gives it a fresh data folder (Use).
/// </summary>
public static class LoginStandIn
{
    public static Server Server;
    public static StringWriter Output;

    private static int mLogMark;
    private static string mData;

    [ModuleInitializer]
    internal static void Start()
    {
        // each test run keeps its own player prefs
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", Directory.CreateTempSubdirectory("prefs-").FullName);
        Server = new Server(Directory.CreateTempSubdirectory("login-").FullName);
        Server.Start();
        Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + Server.WebPort);
    }

    /// <summary>
    /// A fresh player, connection, models and prefs, and a new data folder for the server: a list of
    /// two servers on its socket port, no notices, a login (99/1, a character) and an enter (1/2)
    /// that succeed, and an empty config bundle. Returns the folder, for the test to change.
    /// </summary>
    public static string Use()
    {
        Player.Reset();
        Output = new StringWriter();
        Player.Output = Output;
        SocketManager.GetInstance().Stop();
        ModelManager.Clear();
        PlayerPrefs.DeleteAll();

        string data = Directory.CreateTempSubdirectory("login-").FullName;
        Write(data, "pc/temp/1.0.0/channel.xml",
            "<dataset datapath=\"http://res.example/xml\" version=\"3\" vip=\"0\">\n" +
            "<data id=\"1\" name=\"一服 青龙\" host=\"127.0.0.1\" port=\"" + Server.SocketPort + "\" flag=\"1\"/>\n" +
            "<data id=\"2\" name=\"二服 白虎\" host=\"127.0.0.1\" port=\"" + Server.SocketPort + "\" flag=\"2\"/>\n" +
            "</dataset>");
        Write(data, "api/loginmsg/getFrontMessage.php", "0*0");
        Write(data, "api/loginmsg/getLoginMessage.php", "0*0");
        Write(data, "99-1.json", "{\"actionResult\": {\"result\": 1}, \"info\": {\"type\": \"ok\", \"status\": 2, \"p_name\": \"$request.userName\", \"p_uid\": 7, \"user_id\": 8, \"server_id\": 1, \"check_key\": \"key\"}}");
        Write(data, "1-2.json", "{\"actionResult\": {\"result\": 1}, \"playerVO\": {\"id\": 8, \"nickname\": \"青龙剑客\", \"hero_id\": 101, \"heroes\": [{\"htid\": 1, \"hero_id\": 101, \"hero_name\": \"青龙剑客\"}]}}");
        Directory.CreateDirectory(Path.Combine(data, "xml/android/zip.ab"));
        Server.DataFolder = mData = data;
        mLogMark = Server.Log.Count;
        return data;
    }

    public static void Write(string data, string path, string text)
    {
        string file = Path.Combine(data, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    /// <summary>
    /// The requests the server got since Use.
    /// </summary>
    public static List<string> Requests()
    {
        return Server.Log.Skip(mLogMark).ToList();
    }

    public static string Label(string path)
    {
        GameObject go = Player.Find(path);
        return go == null ? null : go.GetComponent<UILabel>().text;
    }

    public static bool Shown(string path)
    {
        GameObject go = Player.Find(path);
        return go != null && go.activeInHierarchy;
    }

    /// <summary>
    /// Opens Login as the start object does and waits for the server list.
    /// </summary>
    public static void OpenLogin()
    {
        ModuleManager.Show("Login");
        if (!Player.RunUntil(() => Label("Modules/Login/Bottom/ChannelButton/Label") == "一服 青龙"))
        {
            throw new Exception("the server list did not load:\n" + Output);
        }
    }

    /// <summary>
    /// Logs in with a saved account and enters, up to the city.
    /// </summary>
    public static void EnterMain()
    {
        PlayerPrefs.SetString("username", "hero");
        PlayerPrefs.SetString("password", "secret");
        OpenLogin();
        Player.Click("Modules/Login/Bottom/EnterButton");
        if (!Player.RunUntil(() => Shown("Modules/Main/Name")))
        {
            throw new Exception("the city did not open:\n" + Output);
        }
    }

    /// <summary>
    /// Closes the connection, clears the player and removes the data folder.
    /// </summary>
    public static void Reset()
    {
        SocketManager.GetInstance().Stop();
        Player.Reset();
        Player.Output = null;
        Directory.Delete(mData, true);
    }
}
