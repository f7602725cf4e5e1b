using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The game-server stand-in and the player of the arena, mail, activity and board tests: a fresh
/// player, models and connection to a server with its own data folder, the tables these screens
/// read and a signed-in player (id 1, level 12, 30/30 endurance).
/// </summary>
public class CityScreensStandIn : IDisposable
{
    public readonly string Data = Directory.CreateTempSubdirectory("city-screens-").FullName;
    public readonly Server Server;
    public readonly StringWriter Output = new StringWriter();

    public CityScreensStandIn()
    {
        TestWorld.Reset(Output);
        Server = TestWorld.Serve(Data);
        XmlModel.Parse("XmlRankingExchange", "<XmlRankingExchange>" +
            "<item id=\"1\" exchage_things=\"6,201,5\" exchange_cost=\"100\" times_limit_every=\"5\"/>" +
            "<item id=\"2\" exchage_things=\"1,301,1\" exchange_cost_hz=\"10\" times_limit=\"1\"/></XmlRankingExchange>");
        XmlModel.Parse("XmlItemDirect", "<XmlItemDirect><item id=\"201\" name=\"大还丹\" quality=\"3\" minor_type=\"2\"/></XmlItemDirect>");
        XmlModel.Parse("XmlItemArm", "<XmlItemArm><item id=\"301\" name=\"青钢剑\" quality=\"4\"/></XmlItemArm>");
        XmlModel.Parse("XmlHero", "<XmlHero><item id=\"101\" name=\"青龙剑客\" quality=\"3\"/><item id=\"102\" name=\"白虎刀客\" quality=\"4\"/></XmlHero>");
        XmlModel.Parse("XmlOpenConditions", "<XmlOpenConditions><item id=\"LockDemonTower\" open_point=\"10\" point_out=\"锁妖塔10级开放\"/>" +
            "<item id=\"BossBattle\" open_point=\"20\" point_out=\"Boss战20级开放\"/></XmlOpenConditions>");
        ModelManager.GetModel<GlobalModel>().InitUser(new ASObject
        {
            { "id", 1 }, { "nickname", "青龙剑客" }, { "level", 12 }, { "gold", 100 }, { "silver", 1000 },
            { "endurace", 30 }, { "endu_max", 30 }, { "service_gift", 0 },
        });
        GlobalModel.GetUser().ext_icon = new int[15];
    }

    public void Dispose()
    {
        TestWorld.End(Server, Data);
    }

    public void Write(string file, string json)
    {
        File.WriteAllText(Path.Combine(Data, file), json);
    }

    /// <summary>
    /// How many requests starting with prefix the server got.
    /// </summary>
    public int Count(string prefix)
    {
        return Server.Log.Count(entry => entry.StartsWith(prefix));
    }

    /// <summary>
    /// Runs frames until the server has got count requests starting with prefix, and their replies
    /// have had a few frames to arrive.
    /// </summary>
    public void WaitFor(string prefix, int count = 1)
    {
        Assert.True(Player.RunUntil(() => Count(prefix) >= count), "no " + prefix + " request:\n" + Output);
        Player.RunUntil(() => false, 10);
    }

    /// <summary>
    /// Asserts the server got the request (it logs a request after answering it).
    /// </summary>
    public void Got(string entry)
    {
        Assert.True(Server.WaitForRequest(entry, 5000), "no " + entry + " in:\n" + string.Join("\n", Server.Log));
    }

    public static string Label(string path)
    {
        GameObject go = Player.Find(path);
        return go == null ? null : go.GetComponent<UILabel>().text;
    }

    public static bool Shown(string path)
    {
        GameObject go = Player.Find(path);
        return go != null && go.activeInHierarchy;
    }
}
