using UnityEngine;
using Xunit;

public class LoginAccountTests : IDisposable
{
    private const string WINDOW = "Modules/Login/AccountWindow(Clone)/";

    private readonly string mData = LoginStandIn.Use();

    public void Dispose()
    {
        LoginStandIn.Reset();
    }

    [Fact]
    public void ThePopupChecksItsFieldsAndLogsInThrough99_1()
    {
        LoginStandIn.OpenLogin();
        Player.Click("Modules/Login/Bottom/AccountButton");
        // One frame passes after opening the account window so its controls exist before they are
        // clicked.
        Player.Frames(1);

        // Both fields are still empty, so the alert is checked at once without waiting on the
        // server.
        Player.Click(WINDOW + "Login/Login");
        Assert.Equal("账号或密码不能为空!!", LoginStandIn.Label("Popups/Alert/Message"));
        Player.Click("Popups/Alert/YesButton");

        Player.Type(WINDOW + "Login/Form/Username/Input", "hero");
        Player.Type(WINDOW + "Login/Form/Password/Input", "secret");
        Player.Click(WINDOW + "Login/Login");

        // The login answer arrives later, so the test waits until the account button shows the
        // user name.
        Assert.True(Player.RunUntil(() => LoginStandIn.Label("Modules/Login/Bottom/AccountButton/Label") == "hero"));
        Assert.Contains("99-1 {\"userName\":\"hero\",\"passWord\":\"secret\",\"domin_name\":\"127.0.0.1\",\"platform_id\":\"pc\"}", LoginStandIn.Requests());
        Assert.False(LoginStandIn.Shown(WINDOW));
        // After a popup login only the user name is kept; the password key reads back as an empty
        // string.
        Assert.Equal("hero", PlayerPrefs.GetString("username"));
        Assert.Equal(string.Empty, PlayerPrefs.GetString("password"));
    }

    [Fact]
    public void TheRegisterPageChecksItsFieldsThenRegistersAndLogsIn()
    {
        LoginStandIn.Write(mData, "api/xy_dev/register.php", "ok:注册成功!");
        LoginStandIn.OpenLogin();
        Player.Click("Modules/Login/Bottom/AccountButton");
        Player.Frames(1);
        Player.Click(WINDOW + "Login/Register");
        Assert.True(LoginStandIn.Shown(WINDOW + "Register"));
        Assert.False(LoginStandIn.Shown(WINDOW + "Login"));

        Player.Click(WINDOW + "Register/Register");
        // This empty-field alert uses different punctuation from the login page's, and both texts
        // are compared exactly.
        Assert.Equal("账号或密码不能为空！", LoginStandIn.Label("Popups/Alert/Message"));
        Player.Click("Popups/Alert/YesButton");

        Player.Type(WINDOW + "Register/Form/Username/Input", "newbie");
        Player.Type(WINDOW + "Register/Form/Password1/Input", "abc");
        Player.Type(WINDOW + "Register/Form/Password2/Input", "abd");
        Player.Click(WINDOW + "Register/Register");
        Assert.Equal("两次密码不一致！", LoginStandIn.Label("Popups/Alert/Message"));
        Player.Click("Popups/Alert/YesButton");

        Player.Type(WINDOW + "Register/Form/Password2/Input", "abc");
        Player.Click(WINDOW + "Register/Register");
        Assert.True(Player.RunUntil(() => Player.Find("Popups/LabelAlert") != null));
        Assert.Contains("注册成功!", Player.Show("Popups"));

        Assert.True(Player.RunUntil(() => LoginStandIn.Label("Modules/Login/Bottom/AccountButton/Label") == "newbie"));
        // Registration is a form POST, and a successful one is followed by a 99-1 login under the
        // new name.
        Assert.Contains("POST /api/xy_dev/register.php username=newbie&password=abc&repassword=abc", LoginStandIn.Requests());
        Assert.Contains(LoginStandIn.Requests(), entry => entry.StartsWith("99-1 {\"userName\":\"newbie\",\"passWord\":\"abc\""));
    }

    [Fact]
    public void ARefusedRegisterShowsTheServersReason()
    {
        // From a "fail:1:<reason>" reply only the reason after the second colon is shown, and the
        // Register page stays open.
        LoginStandIn.Write(mData, "api/xy_dev/register.php", "fail:1:账号已存在");
        LoginStandIn.OpenLogin();
        Player.Click("Modules/Login/Bottom/AccountButton");
        Player.Frames(1);
        Player.Click(WINDOW + "Login/Register");
        Player.Type(WINDOW + "Register/Form/Username/Input", "hero");
        Player.Type(WINDOW + "Register/Form/Password1/Input", "abc");
        Player.Type(WINDOW + "Register/Form/Password2/Input", "abc");

        Player.Click(WINDOW + "Register/Register");

        Assert.True(Player.RunUntil(() => LoginStandIn.Label("Popups/Alert/Message") == "账号已存在"));
        Assert.True(LoginStandIn.Shown(WINDOW + "Register"));
    }
}
