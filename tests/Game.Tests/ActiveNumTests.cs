/*
 * Opens MoreActivity on its ActiveNum tab, with a canned refusal for request 25-11. It sends an
 * untouched code and checks that the server's msg appears in a LabelAlert. Closing the popup must
 * remove it, and clicking the tab must build it again.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The gift-code popup (MoreActivity's "ActiveNum" tab).
/// </summary>
public class ActiveNumTests : ActivitiesTestBase
{
    private const string SCREEN = "Modules/MoreActivity/Content/ActiveNum";

    [Fact]
    public void AnEmptyCodeIsSentAsTypedAndTheServersMessageShows()
    {
        Reply("25-11", "{\"result\": 0, \"status\": 0, \"msg\": \"兑换码错误\"}");
        Enter("{\"level\": 30}");
        // The default module is set before Show, and the title check right after finds the
        // ActiveNum popup.
        ModelManager.GetModel<MoreActivityModel>().defaultModule = "ActiveNum";
        ModuleManager.Show("MoreActivity");
        Player.Frames(2);
        Assert.Equal("礼包兑换", Text(SCREEN + "/Popup/Tittle/Label"));

        Player.Click(SCREEN + "/Popup/Btn");
        // Nothing was typed, so the request body carries an empty activeNum.
        Assert.EndsWith("{\"activeNum\":\"\"}", Request("25-11"));
        Assert.True(Player.RunUntil(() => Player.Find("Popups/LabelAlert") != null));
        Assert.Equal("兑换码错误", Text("Popups/LabelAlert/Label"));

        // Closing destroys the popup; its tab makes it anew.
        Player.Click(SCREEN + "/Popup/BtnPanel/CloseBtn");
        Player.Frames(1);
        Assert.Null(Player.Find(SCREEN));
        Player.Click("Modules/MoreActivity/Tabs/ActiveNum");
        Player.Frames(1);
        Assert.NotNull(Player.Find(SCREEN + "/Popup/Input"));
    }
}
