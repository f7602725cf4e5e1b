using UnityEngine;
using Xunit;

public class LoginNoticeTests : IDisposable
{
    private const string NOTICE = "Modules/PreAnnouncement/";

    private readonly string mData = LoginStandIn.Use();

    public void Dispose()
    {
        LoginStandIn.Reset();
    }

    [Fact]
    public void TheFrontNoticeShowsItsTextAndConfirmGoesOnToTheLoginNotice()
    {
        // stop_server*is_update_flag*is_update_url*is_force_update_flag*cur_version_id*abstract*area*time_str*content*reward_str*channel_id*is_update_sdk*real_download_url*is_show_close
        LoginStandIn.Write(mData, "api/loginmsg/getFrontMessage.php", "1*0**0*1.0.0*欢迎*全服*10:00***1*0**0");
        // Fields are split on '*', so empty fields sit between adjacent stars. The last field is
        // is_show_close: 0 for the front notice (no close button) and 1 for this one (close button
        // shown).
        LoginStandIn.Write(mData, "api/loginmsg/getLoginMessage.php", "1*0**0*1.0.0*维护中*****1*0**1");
        LoginStandIn.OpenLogin();

        Assert.True(Player.RunUntil(() => LoginStandIn.Label(NOTICE + "Title/Label") == "游戏公告"));
        Assert.True(LoginStandIn.Shown(NOTICE));
        // Abstract, area and time are joined with colour tags, each section closed by [-].
        Assert.Equal("[000000]欢迎\n[009900]【更新范围】[-]\n全服\n[009900]【更新时间】[-]\n10:00[-]", LoginStandIn.Label(NOTICE + "StopTakingCanvas/Label"));
        Assert.Equal("开始游戏", LoginStandIn.Label(NOTICE + "Confirm/Label"));
        Assert.False(LoginStandIn.Shown(NOTICE + "CloseBtn"));
        Assert.Contains("POST /api/loginmsg/getFrontMessage.php appid=1001&versionid=1.0.0&platform_id=pc&channel_id=1", LoginStandIn.Requests());

        Player.Click(NOTICE + "Confirm");

        Assert.True(Player.RunUntil(() => LoginStandIn.Label(NOTICE + "Title/Label") == "停服维护"));
        Assert.Equal("[000000]维护中[-]", LoginStandIn.Label(NOTICE + "StopTakingCanvas/Label"));
        Assert.True(LoginStandIn.Shown(NOTICE + "CloseBtn"));
    }

    [Fact]
    public void TheLoginNoticeShowsAnUpdateWithItsButtons()
    {
        // No stop, with update and force flags both 1, shows the update page without Confirm or
        // Close. The update button opens is_update_url, not real_download_url.
        LoginStandIn.Write(mData, "api/loginmsg/getLoginMessage.php", "0*1*http://update.example/game.apk*1*1.0.1*新版本******0*http://update.example/full.apk*1");
        LoginStandIn.OpenLogin();

        Assert.True(Player.RunUntil(() => LoginStandIn.Label(NOTICE + "Title/Label") == "游戏版本更新"));
        Assert.Equal("检测到游戏有最新版本(1.0.1),请更新", LoginStandIn.Label(NOTICE + "UpdateCanvas/UpdateLabel"));
        Assert.Equal("1.0.1版本更新内容", LoginStandIn.Label(NOTICE + "UpdateCanvas/Canvas/VersionLabel"));
        Assert.False(LoginStandIn.Shown(NOTICE + "Confirm"));
        Assert.False(LoginStandIn.Shown(NOTICE + "CloseBtn"));
        Assert.True(LoginStandIn.Shown(NOTICE + "UpdateCanvas/OnlineBtn"));
        Assert.Equal(new Vector3(123, -214, 0), Player.Find(NOTICE + "UpdateCanvas/UpdateBtn").transform.localPosition);

        Player.Click(NOTICE + "UpdateCanvas/UpdateBtn");
        Assert.Contains("[application] OpenURL http://update.example/game.apk", LoginStandIn.Output.ToString());
    }

    [Fact]
    public void NoStopAndNoUpdateLeavesNoNotice()
    {
        LoginStandIn.OpenLogin();

        // Waiting for the request first keeps the absence check from passing before the notice
        // could open.
        Assert.True(Player.RunUntil(() => LoginStandIn.Requests().Exists(entry => entry.StartsWith("POST /api/loginmsg/getLoginMessage.php"))));
        Assert.True(Player.RunUntil(() => Player.Find("Modules/PreAnnouncement") == null));
    }
}
