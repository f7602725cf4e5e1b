using UnityEngine;
using Xunit;

/// <summary>
/// The box presents (MoreActivity's "BoxPresents" tab): the boxes opened towards the next reward.
/// </summary>
public class BoxPresentsTests : ActivitiesTestBase
{
    private const string SCREEN = "Modules/MoreActivity/Content/BoxPresents";

    private void Open(int count)
    {
        // The reply file must exist before the module shows, because the screen sends 24-18 when
        // it opens.
        Reply("24-18", "{\"actionResult\": {\"result\": 1}, \"time_str\": \"12月1日-12月7日\", \"desc\": \"开启宝箱送好礼\", \"count\": " + count + "," +
            " \"next_count\": 10, \"can_get_reward\": [{\"id\": 99902, \"num\": 100, \"bid\": 9, \"ctype\": \"resource\"}, {\"id\": 99914, \"num\": 1, \"bid\": 9, \"ctype\": \"resource\"}]}");
        ModelManager.GetModel<MoreActivityModel>().defaultModule = "BoxPresents";
        ModuleManager.Show("MoreActivity");
        Request("24-18");
        // The object is checked first because Text asserts that it exists.
        Assert.True(Player.RunUntil(() => Player.Find(SCREEN + "/ProgressBar/Label") != null && !string.IsNullOrEmpty(Text(SCREEN + "/ProgressBar/Label"))));
        // A reply in the frame of the request comes before the list has started: its rows are made
        // the frame after, and named when they start in the next.
        Player.Frames(2);
    }

    [Fact]
    public void TheBoxesLeftToTheRewardShowWithTheReward()
    {
        // The reward rows take their names from this table, so id 99902 with num 100 reads "元宝
        // x100".
        Table("XmlResourceBaseCell", "<item id=\"99902\" name=\"元宝\"/><item id=\"99914\" name=\"二星龙珠\"/>");
        Open(7);
        Assert.Equal("[00FF00]活动时间: 12月1日-12月7日", Text(SCREEN + "/ActivityTime"));
        Assert.Equal("开启宝箱送好礼", Text(SCREEN + "/Description"));
        // With 7 of 10 opened, 10 - 7 = 3 boxes remain, and the bar value is 7 / 10 = 0.7.
        Assert.Equal("[000000]再开启[-][00ff00]3[-][000000]个宝箱后即可获得[-]", Text(SCREEN + "/Reward/Conditions"));
        Assert.Equal("[FF0000]7[-][00FF00]/10[-]", Text(SCREEN + "/ProgressBar/Label"));
        Assert.Equal(0.7f, Player.Find(SCREEN + "/ProgressBar").GetComponent<UIProgressBar>().value, 3);
        Assert.True(Player.Find(SCREEN + "/Reward").activeSelf);
        Assert.Equal("元宝 x100", Text(SCREEN + "/Reward/ScrollView/ListContent/Item0/Name"));
        Assert.Equal("二星龙珠 x1", Text(SCREEN + "/Reward/ScrollView/ListContent/Item1/Name"));
        Assert.False(Player.Find(SCREEN + "/CompleteLabel").activeSelf);
    }

    [Fact]
    public void ReachingTheCountShowsItCompleteInsteadOfTheReward()
    {
        Open(10);
        // At the target, the count turns from red to green.
        Assert.Equal("[00FF00]10[-][00FF00]/10[-]", Text(SCREEN + "/ProgressBar/Label"));
        Assert.True(Player.Find(SCREEN + "/CompleteLabel").activeSelf);
        Assert.False(Player.Find(SCREEN + "/Reward").activeSelf);
    }
}
