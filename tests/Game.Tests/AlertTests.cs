/*
 * Shows an Alert with a No button, clicks No and checks that the handler got NO and the alert
 * closed. It then shows a single-button alert with a renamed Yes label, checks that NoButton is
 * inactive and that clicking Yes passes YES and closes it.
 */
using UnityEngine;
using Xunit;

public class AlertTests
{
    [Fact]
    public void ClickedButtonReachesHandlerAndClosesAlert()
    {
        Player.Reset();
        uint detail = 0;
        Alert.Show("重置将立即结束本次挑战，你决定要重置吗？", string.Empty, 3u, null, d => detail = d);
        Player.Frames(1);
        Assert.Equal("重置将立即结束本次挑战，你决定要重置吗？", Player.Find("Popups/Alert/Message").GetComponents<UILabel>()[0].text);

        Player.Click("Popups/Alert/NoButton");
        Assert.Equal(AlertButton.NO, detail);
        Assert.Null(Player.Find("Popups/Alert"));

        Alert alert = Alert.Show("加载服务器列表超时!", string.Empty, Alert.Style.Single, null, d => detail = d);
        // The label is changed after Show, and the new text is in place one frame later.
        alert.LabelYes = "重新加载";
        Player.Frames(1);
        Assert.False(Player.Find("Popups/Alert/NoButton").activeSelf);
        Assert.Equal("重新加载", Player.Find("Popups/Alert/YesButton/Label").GetComponents<UILabel>()[0].text);
        Player.Click("Popups/Alert/YesButton");
        Assert.Equal(AlertButton.YES, detail);
        Assert.Null(Player.Find("Popups/Alert"));
    }
}
