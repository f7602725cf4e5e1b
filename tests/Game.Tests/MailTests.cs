/*
 * Exercises the Mail module against reply files written through CityScreensStandIn, which also
 * records outgoing requests that are checked with Got and WaitFor. The constructor writes replies
 * for listing mail (50-1), answering a friend request (50-2) and sending a reply (50-4), then
 * shows Mail and waits two frames; Dispose releases the helper. A listed page of three mails is
 * followed by a More row, so mail rows come first and the More row comes last.
 */
using UnityEngine;
using Xunit;

public class MailTests : IDisposable
{
    /// <summary>
    /// Row prefix: append the row index and a child path.
    /// </summary>
    private const string Row = "Modules/Mail/ScrollView/ListContent/Item";

    private readonly CityScreensStandIn mStand = new CityScreensStandIn();

    public MailTests()
    {
        // Mail types arena, friend and friend_apply give rows 0, 1 and 2 their Go, Reply and Agree
        // buttons. from_id 22 later becomes the reply's to_id.
        mStand.Write("50-1.json", "{\"actionResult\": {\"result\": 1}, \"mailList\": [" +
            "{\"id\": 1, \"ctype\": \"arena\", \"from_id\": 21, \"from_name\": \"白虎刀客\", \"content\": \"白虎刀客在竞技场挑战了你\", \"time\": \"10:00\"}, " +
            "{\"id\": 2, \"ctype\": \"friend\", \"from_id\": 22, \"from_name\": \"朱雀仙子\", \"content\": \"一起去夺宝吧\", \"time\": \"09:30\"}, " +
            "{\"id\": 3, \"ctype\": \"friend_apply\", \"from_id\": 23, \"from_name\": \"玄武真人\", \"content\": \"请求加你为好友\", \"time\": \"09:00\"}]}");
        // Both of these replies report success only, with no payload.
        mStand.Write("50-2.json", "{\"actionResult\": {\"result\": 1}}");
        mStand.Write("50-4.json", "{\"actionResult\": {\"result\": 1}}");
        ModuleManager.Show("Mail");
        Player.Frames(2);
    }

    public void Dispose()
    {
        mStand.Dispose();
    }

    private static string Label(string path)
    {
        return CityScreensStandIn.Label(path);
    }

    [Fact]
    public void TheTabsListMailMorePagesLoadTheLinkOpensTheArenaAndAReplyGoesOut()
    {
        Player.Click("Modules/Mail/Menu/TabAll");
        // On failure the helper's output is printed to show what went wrong.
        Assert.True(Player.RunUntil(() => CityScreensStandIn.Shown(Row + "3/More")), mStand.Output.ToString());
        // TabAll asks for mtype 3, starting at page 1.
        mStand.Got("50-1 {\"mtype\":3,\"page_id\":1}");
        Assert.Equal("白虎刀客", Label(Row + "0/Mail/Name"));
        Assert.True(CityScreensStandIn.Shown(Row + "0/Go"));
        Assert.True(CityScreensStandIn.Shown(Row + "1/Reply"));
        Assert.True(CityScreensStandIn.Shown(Row + "2/Agree"));
        Assert.True(CityScreensStandIn.Shown(Row + "3/More"));
        // The More row shows no Mail part.
        Assert.False(CityScreensStandIn.Shown(Row + "3/Mail"));

        // The next page goes before the more row.
        Player.Click(Row + "3/More");
        // Page 2 gets the same three-mail reply, so rows 3 to 5 hold it and More moves from row 3
        // to row 6.
        Assert.True(Player.RunUntil(() => CityScreensStandIn.Shown(Row + "6/More")));
        mStand.Got("50-1 {\"mtype\":3,\"page_id\":2}");
        Assert.Equal("白虎刀客", Label(Row + "3/Mail/Name"));

        // The other tabs ask for their own mail (the shown tab is clicked off: no toggle group here).
        Player.Click("Modules/Mail/Menu/TabAll");
        Player.Click("Modules/Mail/Menu/TabFight");
        // Each tab sends its own mtype: Fight 4, Friends 5, Family 6, each starting at page 1.
        mStand.WaitFor("50-1 {\"mtype\":4,\"page_id\":1}");
        Player.Click("Modules/Mail/Menu/TabFight");
        Player.Click("Modules/Mail/Menu/TabFriends");
        mStand.WaitFor("50-1 {\"mtype\":5,\"page_id\":1}");
        Player.Click("Modules/Mail/Menu/TabFriends");
        Player.Click("Modules/Mail/Menu/TabFamily");
        mStand.WaitFor("50-1 {\"mtype\":6,\"page_id\":1}");

        Player.Click(Row + "1/Reply");
        Assert.True(CityScreensStandIn.Shown("Modules/Mail/ReplyWin"));
        // Row 1 is the friend mail, so the window is titled with its sender.
        Assert.Equal("回复:朱雀仙子", Label("Modules/Mail/ReplyWin/Name"));
        Player.Type("Modules/Mail/ReplyWin/Input", "好的，马上来");
        Player.Click("Modules/Mail/ReplyWin/Send");
        Assert.False(CityScreensStandIn.Shown("Modules/Mail/ReplyWin"));
        Assert.True(Player.RunUntil(() => Label("Popups/LabelAlert/Label") == "发送成功"));
        // The reply goes to the mail's from_id with the typed text.
        mStand.Got("50-4 {\"to_id\":22,\"content\":\"好的，马上来\"}");

        // Go on the arena mail opens the Arena module and removes Mail.
        Player.Click(Row + "0/Go");
        Player.Frames(1);
        Assert.NotNull(Player.Find("Modules/Arena"));
        Assert.Null(Player.Find("Modules/Mail"));
    }

    [Fact]
    public void AnEmptyNextPageKeepsThePageAndAnAnsweredRequestLosesItsButtons()
    {
        Player.Click("Modules/Mail/Menu/TabFriends");
        Assert.True(Player.RunUntil(() => CityScreensStandIn.Shown(Row + "3/More")));
        // Overwrites the list reply so the next page comes back empty.
        mStand.Write("50-1.json", "{\"actionResult\": {\"result\": 1}, \"mailList\": []}");

        Player.Click(Row + "3/More");
        mStand.WaitFor("50-1 {\"mtype\":5,\"page_id\":2}");
        // An empty page leaves friendsPage at 1 and adds no row past the More row at index 3.
        Assert.True(Player.RunUntil(() => ModelManager.GetModel<MailModel>().friendsPage == 1));
        Assert.Null(Player.Find(Row + "4"));

        Player.Click(Row + "2/Agree");
        // Agreeing sends the mail id 3 with ctype 1, and both buttons disappear once it is
        // answered.
        mStand.WaitFor("50-2 {\"id\":3,\"ctype\":1}");
        Assert.True(Player.RunUntil(() => !CityScreensStandIn.Shown(Row + "2/Agree")));
        Assert.False(CityScreensStandIn.Shown(Row + "2/Refuse"));
    }
}
