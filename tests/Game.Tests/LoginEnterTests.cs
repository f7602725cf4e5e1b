using UnityEngine;
using Xunit;

public class LoginEnterTests : IDisposable
{
    private readonly string mData = LoginStandIn.Use();

    public void Dispose()
    {
        LoginStandIn.Reset();
    }

    [Fact]
    public void EnterLogsInThenEntersAndLoadsTheTablesIntoTheCity()
    {
        // The table is written under the zip.ab path that enter fetches with version=3, then read
        // back through XmlModel.
        LoginStandIn.Write(mData, "xml/android/zip.ab/XmlHero.xml", "<XmlHero><item id=\"101\" name=\"青龙\"/></XmlHero>");

        LoginStandIn.EnterMain();

        List<string> requests = LoginStandIn.Requests();
        int login = requests.FindIndex(entry => entry.StartsWith("99-1 {\"userName\":\"hero\""));
        int enter = requests.IndexOf("1-2 {\"p_uid\":7,\"p_name\":\"hero\",\"user_id\":8,\"server_id\":1,\"sign\":\"key\",\"domin_name\":\"127.0.0.1\"}");
        // FindIndex and IndexOf give -1 when nothing matches, so this checks that both requests
        // were sent and that 1-2 came after 99-1.
        Assert.True(login >= 0 && enter > login);
        Assert.Contains("GET /xml/android/zip.ab?version=3", requests);
        Assert.Equal("青龙", XmlModel.Get<XmlHero>(101).name);
        Assert.Equal("青龙剑客", LoginStandIn.Label("Modules/Main/Name"));
        Assert.NotNull(Player.Find("Modules/Main/Arena").GetComponent<UIButton>());
        Assert.Null(Player.Find("Modules/Login"));
        // channelName is stored URL-escaped, so it is unescaped before comparing.
        Assert.Equal("一服 青龙", WWW.UnEscapeURL(PlayerPrefs.GetString("channelName")));
    }

    [Fact]
    public void AnAccountWithoutACharacterCreatesOneFirst()
    {
        LoginStandIn.Write(mData, "99-1.json", "{\"actionResult\": {\"result\": 1}, \"info\": {\"type\": \"ok\", \"status\": 1, \"p_name\": \"$request.userName\", \"p_uid\": 7, \"user_id\": 8, \"server_id\": 1, \"check_key\": \"key\"}}");
        LoginStandIn.Write(mData, "1-1.json", "{\"result\": 1}");
        PlayerPrefs.SetString("username", "newbie");
        PlayerPrefs.SetString("password", "secret");
        LoginStandIn.OpenLogin();

        Player.Click("Modules/Login/Bottom/EnterButton");
        Assert.True(Player.RunUntil(() => LoginStandIn.Shown("Modules/Create")));
        Player.Frames(1);
        Player.Type("Modules/Create/Name", "白虎侠");
        Player.Click("Modules/Create/Female");
        Player.Click("Modules/Create/Confirm");

        Assert.True(Player.RunUntil(() => LoginStandIn.Shown("Modules/Main/Name")));
        List<string> requests = LoginStandIn.Requests();
        // p_name carries the account name and userName the typed character name; choosing Female
        // sends sex_id 2.
        int create = requests.IndexOf("1-1 {\"p_name\":\"newbie\",\"p_uid\":7,\"userName\":\"白虎侠\",\"user_id\":8,\"server_id\":1,\"sex_id\":2,\"sign\":\"key\",\"domin_name\":\"127.0.0.1\"}");
        Assert.True(create >= 0);
        Assert.Contains("40-1 {\"point\":1001} (unanswered)", requests);
        Assert.True(requests.FindIndex(entry => entry.StartsWith("1-2 ")) > create);
    }

    [Fact]
    public void AFailedLoginAndAFailedEnterShowTheirMessages()
    {
        // A login with result 0 shows msg in the alert.
        LoginStandIn.Write(mData, "99-1.json", "{\"actionResult\": {\"result\": 0, \"msg\": \"密码错误\"}, \"info\": {}}");
        PlayerPrefs.SetString("username", "hero");
        PlayerPrefs.SetString("password", "wrong");
        LoginStandIn.OpenLogin();

        Player.Click("Modules/Login/Bottom/EnterButton");
        Assert.True(Player.RunUntil(() => LoginStandIn.Label("Popups/Alert/Message") == "密码错误"));
        Player.Click("Popups/Alert/YesButton");

        // Status 2 skips creation and goes straight to 1-2. A refused 1-2 leaves the login screen
        // up and never opens Load.
        LoginStandIn.Write(mData, "99-1.json", "{\"actionResult\": {\"result\": 1}, \"info\": {\"type\": \"ok\", \"status\": 2}}");
        LoginStandIn.Write(mData, "1-2.json", "{\"actionResult\": {\"result\": 0, \"msg\": \"服务器维护中\"}}");
        Player.Click("Modules/Login/Bottom/EnterButton");
        Assert.True(Player.RunUntil(() => LoginStandIn.Label("Popups/Alert/Message") == "服务器维护中"));
        Assert.True(LoginStandIn.Shown("Modules/Login"));
        Assert.Null(Player.Find("Modules/Load"));
    }

    [Fact]
    public void EnterWithNoAccountAsksForOne()
    {
        LoginStandIn.OpenLogin();

        Player.Click("Modules/Login/Bottom/EnterButton");

        // With no saved user name the alert appears at once and no 99-1 is sent.
        Assert.Equal("请先登录一个账号!!", LoginStandIn.Label("Popups/Alert/Message"));
        Assert.DoesNotContain(LoginStandIn.Requests(), entry => entry.StartsWith("99-1"));
    }
}
