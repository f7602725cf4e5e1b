/*
 * Shows the welfare activity tab, which asks 24-17 for the selected activity's text and keeps it.
 * A success fills the title, time and description, and choosing the tab again sends nothing. A
 * refusal shows its msg and leaves the title empty.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The welfare activity page (MoreActivity's "WelfareActivity" tab): the text of the selected
/// activity, asked for once.
/// </summary>
public class WelfareActivityTests : ActivitiesTestBase
{
    private const string SCREEN = "Modules/MoreActivity/Content/WelfareActivity";

    [Fact]
    public void TheSelectedActivitysTextShowsAndIsAskedForOnce()
    {
        // "\\\\n" in C# is "\\n" in the JSON, which decodes to a backslash and n; the screen shows
        // it as a real line break, as the description assertion expects.
        Reply("24-17", "{\"actionResult\": {\"result\": 1}, \"time_str\": \"12月1日-12月7日\", \"aname\": \"登录有礼\", \"desc\": \"每日登录\\\\n领取元宝\"}");
        Enter("{\"level\": 30}");
        ModelManager.GetModel<MoreActivityModel>().defaultModule = "WelfareActivity";
        ModuleManager.Show("MoreActivity");

        // The tab asks for activity 1.
        Assert.EndsWith("{\"active_id\":1}", Request("24-17"));
        Assert.True(Player.RunUntil(() => Text(SCREEN + "/Center/Title") == "登录有礼"));
        Assert.Equal("12月1日-12月7日", Text(SCREEN + "/Time"));
        Assert.Equal("每日登录\n领取元宝", Text(SCREEN + "/Center/Description"));

        // Choosing the tab again shows the kept text without a new request.
        Player.Click("Modules/MoreActivity/Tabs/WelfareActivity");
        Player.Frames(5);
        // Only one 24-17 is in the log after the tab is chosen a second time.
        Assert.Single(mServer.Log, e => e.StartsWith("24-17"));
    }

    [Fact]
    public void AFailedReplyShowsItsMessageAndNoText()
    {
        Reply("24-17", "{\"actionResult\": {\"result\": 0, \"msg\": \"活动已结束\"}}");
        Enter("{\"level\": 30}");
        ModelManager.GetModel<MoreActivityModel>().defaultModule = "WelfareActivity";
        ModuleManager.Show("MoreActivity");

        Request("24-17");
        Assert.True(Player.RunUntil(() => Player.Find("Popups/LabelAlert") != null));
        Assert.Equal("活动已结束", Text("Popups/LabelAlert/Label"));
        // A failed reply leaves the title null or empty.
        Assert.True(string.IsNullOrEmpty(Text(SCREEN + "/Center/Title")));
    }
}
