using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// What the Explore tests share: the config tables, the player, a game-server stand-in on a free
/// port answering the test's own data, and opening the module.
/// </summary>
public abstract class ExploreTestBase : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own data directory, which
    /// Dispose removes.
    /// </summary>
    protected readonly string mData = Directory.CreateTempSubdirectory("explore-").FullName;
    protected readonly Server mServer;
    protected readonly StringWriter mOutput = new StringWriter();

    /// <summary>
    /// 25 paper. Area 1 is open with 4 BOSS and 7 PVP wins, and area 2 is closed.
    /// </summary>
    protected const string NODES = "\"paper\": 25, \"nodelist\": [{\"area_id\": 1, \"opened\": 1, \"wb\": 4, \"wpvp\": 7}, {\"area_id\": 2, \"opened\": 0}]";

    protected ExploreTestBase()
    {
        TestWorld.Reset(mOutput);
        XmlModel.Parse("XmlExploreArea", "<XmlExploreArea>" +
            "<item id=\"1\" name=\"青丘\" area_pic=\"area_1\" area_basis=\"0\" fighting_adv=\"5000\" open_need1=\"0\" open_need2=\"0\" boss_dropshow=\"6,12091,1\" explore_dropshow=\"6,12091,2|6,12092,1\"/>" +
            "<item id=\"2\" name=\"昆仑\" area_pic=\"area_2\" area_basis=\"1\" fighting_adv=\"20000\" open_need1=\"3\" open_need2=\"5\" boss_dropshow=\"6,12092,1\" explore_dropshow=\"6,12091,5\"/>" +
            "</XmlExploreArea>");
        XmlModel.Parse("XmlExploreCase", "<XmlExploreCase>" +
            "<item id=\"1\" type_id=\"1\" name=\"宝箱\" case_dec=\"你发现了一个宝箱。\"/>" +
            "<item id=\"2\" type_id=\"2\" name=\"山贼\" mon_power=\"3000\" quality=\"2\" boss_img=\"boss_2\"/>" +
            "</XmlExploreCase>");
        XmlModel.Parse("XmlExploreCost", "<XmlExploreCost>" +
            "<item id=\"1\" Length=\"3600\" price=\"\"/><item id=\"2\" Length=\"7200\" price=\"1,2,20\"/><item id=\"3\" Length=\"14400\" price=\"1,2,50\"/>" +
            "</XmlExploreCost>");
        XmlModel.Parse("XmlExploreAdv", "<XmlExploreAdv>" +
            "<item id=\"1\" name=\"神秘老人\" dec=\"路边坐着一位老人。\" select_dec=\"帮助,离开\"/>" +
            "<item id=\"2\" name=\"迷路的孩子\" dec=\"一个孩子在哭。\" select_dec=\"送他回家,不理会\"/>" +
            "</XmlExploreAdv>");
        XmlModel.Parse("XmlExploreShop", "<XmlExploreShop>" +
            "<item id=\"1\" name=\"经验丹\" exchage_things=\"6,12091,5\" exchange_cost=\"10\"/>" +
            "<item id=\"2\" name=\"体力丹\" exchage_things=\"6,12092,1\" exchange_cost=\"30\"/>" +
            "</XmlExploreShop>");
        XmlModel.Parse("XmlItemDirect", "<XmlItemDirect>" +
            "<item id=\"12091\" name=\"经验丹\" info=\"服用后获得经验\"/><item id=\"12092\" name=\"体力丹\" info=\"服用后恢复体力\"/>" +
            "</XmlItemDirect>");
        XmlModel.Parse("XmlHero", "<XmlHero>" +
            "<item id=\"1001\" name=\"李逍遥\" quality=\"3\" gender=\"1\" head_icon=\"head_1001\" body_img=\"body_1001\"/>" +
            "<item id=\"1002\" name=\"林月如\" quality=\"4\" gender=\"2\" head_icon=\"head_1002\" body_img=\"body_1002\"/>" +
            "</XmlHero>");
        ModelManager.GetModel<GlobalModel>().User = new UserValue { hero_id = 1001 };
        mServer = TestWorld.Serve(mData);
    }

    public void Dispose()
    {
        TestWorld.End(mServer, mData);
    }

    /// <summary>
    /// The stand-in's answer to request dest-cmd: the reply with a successful actionResult and body.
    /// </summary>
    protected void Reply(string request, string body)
    {
        // An empty body adds no comma: Reply("35-9", "") writes {"actionResult": {"result": 1,
        // "msg": ""}}. The message is always empty, so tests that need one write the file
        // themselves.
        File.WriteAllText(Path.Combine(mData, request + ".json"), "{\"actionResult\": {\"result\": 1, \"msg\": \"\"}" + (body.Length > 0 ? ", " : "") + body + "}");
    }

    /// <summary>
    /// An exploration of area 1 as the stand-in sends it.
    /// </summary>
    protected static string Area(int ctime, int nexttime, string events, int advCount = 0)
    {
        // Always area 1. The area tests read ctime as the seconds left and nexttime as the seconds
        // until the next event.
        return "\"area\": {\"area_id\": 1, \"ctime\": " + ctime + ", \"nexttime\": " + nexttime + ", \"adv_cout\": " + advCount + ", \"battle_num\": 8800, \"eventlist\": [" + events + "]}";
    }

    protected static string Event(int idx, int eventId, int win, string reward)
    {
        // Event 1 gets etype_id 1 and every other event gets 2, matching type_id in
        // XmlExploreCase. reward is the text that appears in the log.
        return "{\"idx\": " + idx + ", \"event_id\": " + eventId + ", \"etype_id\": " + (eventId == 1 ? 1 : 2) + ", \"win\": " + win + ", \"reward\": \"" + reward + "\", \"fn\": \"\", \"uname\": \"\", \"battle_num\": 0, \"hero_id\": 0}";
    }

    /// <summary>
    /// Opens Explore as the activity hall does and waits for the node tiles.
    /// </summary>
    protected void Open()
    {
        ModuleManager.Show("Explore");
        // Waits until the first tile has a non-empty label, not just until it exists.
        Assert.True(Player.RunUntil(() => Player.Find("Modules/Explore/Nodes/Item0/Label") != null && Text("Modules/Explore/Nodes/Item0/Label") != ""));
    }

    protected static string Text(string path)
    {
        // Assumes the object exists. Where it may not exist yet, callers check Player.Find first.
        return Player.Find(path).GetComponent<UILabel>().text;
    }

    protected static bool Shown(string path)
    {
        GameObject go = Player.Find(path);
        // Uses activeInHierarchy, so an object under a hidden parent counts as not shown. A
        // missing object gives false.
        return go != null && go.activeInHierarchy;
    }

    /// <summary>
    /// The request the stand-in logged for dest-cmd, as JSON, once it has come.
    /// </summary>
    protected string Request(string request)
    {
        Assert.True(Player.RunUntil(() => mServer.Log.Exists(entry => entry.StartsWith(request + " "))));
        // The trailing space keeps "35-1" from matching "35-10". FindLast returns the newest of
        // repeated requests.
        return mServer.Log.FindLast(entry => entry.StartsWith(request + " "));
    }
}
