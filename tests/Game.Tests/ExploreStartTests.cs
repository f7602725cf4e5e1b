/*
 * Walks from the node list to a started exploration. The node list shows each node's opening
 * condition, a node's panel shows suggested power and the player's records, and the time selector
 * offers durations at their prices. Picking a duration sends 35-2 with the node's area id and the
 * duration in seconds. A success closes the panel and selector and opens the area, while a refusal
 * pops up the server's message and opens no area.
 */
using UnityEngine;
using Xunit;

public class ExploreStartTests : ExploreTestBase
{
    [Fact]
    public void NodesPreviewAndAChosenDurationStartAnExploration()
    {
        Reply("35-1", NODES);
        // The reply's ctime becomes the literal "$request.time"; with a requested time of 7200 the
        // area then counts down from 02:00:00.
        Reply("35-2", Area(0, 0, "").Replace("\"ctime\": 0", "\"ctime\": \"$request.time\""));
        Open();

        Assert.Equal("青丘", Text("Modules/Explore/Nodes/Item0/Label"));
        // Item0 is open, so it shows no condition; the locked Item1 lists the records it needs.
        Assert.False(Shown("Modules/Explore/Nodes/Item0/Condition"));
        Assert.Equal("开放条件:\n青丘  PVP战绩:3 BOSS战绩:5", Text("Modules/Explore/Nodes/Item1/Condition"));

        Player.Click("Modules/Explore/Nodes/Item0");
        Assert.True(Player.RunUntil(() => Shown("Modules/Explore/ExploreNode/Name") && Text("Modules/Explore/ExploreNode/Name") == "青丘"));
        Assert.Equal("建议战力:[00ff00] 5000", Text("Modules/Explore/ExploreNode/Ability"));
        Assert.Equal("[ffff00]你的本区域 BOSS战绩:[-] 4    [ffff00]PVP战绩:[-] 7", Text("Modules/Explore/ExploreNode/Point"));

        Player.Click("Modules/Explore/ExploreNode/Explore");
        Player.Frames(2);
        Assert.Equal("探索1小时     免费", Text("Modules/Explore/ExploreTimeSelector/Time1/Label"));
        Assert.Equal("探索2小时     20", Text("Modules/Explore/ExploreTimeSelector/Time2/Label"));

        // Time2 sends area_id 1 from Item0 and time 7200, which is 2 × 3600 seconds.
        Player.Click("Modules/Explore/ExploreTimeSelector/Time2");
        Assert.Contains("\"area_id\":1", Request("35-2"));
        Assert.Contains("\"time\":7200", Request("35-2"));
        Assert.True(Player.RunUntil(() => Shown("Modules/Explore/ExploreArea/Time") && Text("Modules/Explore/ExploreArea/Time") == "剩余冒险时间: 02:00:00"));
        Assert.Equal("青丘", Text("Modules/Explore/ExploreArea/Title/Label"));
        Assert.False(Shown("Modules/Explore/ExploreNode"));
        Assert.False(Shown("Modules/Explore/ExploreTimeSelector"));
    }

    [Fact]
    public void AStartTheServerRefusesShowsWhyAndOpensNoArea()
    {
        Reply("35-1", NODES);
        // Written whole: result 0 refuses the start and carries the message to show.
        File.WriteAllText(Path.Combine(mData, "35-2.json"), "{\"actionResult\": {\"result\": 0, \"msg\": \"该区域尚未开放\"}}");
        Open();

        Player.Click("Modules/Explore/Nodes/Item1");
        Player.Frames(2);
        Player.Click("Modules/Explore/ExploreNode/Explore");
        Player.Frames(2);
        Player.Click("Modules/Explore/ExploreTimeSelector/Time1");
        Assert.Contains("\"area_id\":2", Request("35-2"));
        Assert.True(Player.RunUntil(() => Player.Show().Contains("该区域尚未开放")));
        // No area opens, and the time selector stays shown for another choice.
        Assert.Null(Player.Find("Modules/Explore/ExploreArea"));
        Assert.True(Shown("Modules/Explore/ExploreTimeSelector"));
    }
}
