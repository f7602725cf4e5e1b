using System.Text.Json;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// For the tests of the activity screens (issue 15): a fresh player, models and socket, the
/// game-server stand-in on the test's own data, config tables from XML rows and the player's
/// playerVO.
/// </summary>
public abstract class ActivitiesTestBase : IDisposable
{
    protected readonly string mData = Directory.CreateTempSubdirectory("activities-").FullName;
    protected readonly Server mServer;

    protected ActivitiesTestBase()
    {
        TestWorld.Reset(null);
        mServer = TestWorld.Serve(mData);
    }

    public void Dispose()
    {
        TestWorld.End(mServer, mData);
    }

    /// <summary>
    /// The stand-in's answer to request "dest-cmd".
    /// </summary>
    protected void Reply(string request, string json)
    {
        File.WriteAllText(Path.Combine(mData, request + ".json"), json);
    }

    /// <summary>
    /// Table name from its rows, e.g. Table("XmlVip", "&lt;item id=\"1\" VIP_gift=\"9,1,5\"/&gt;").
    /// </summary>
    protected static void Table(string name, string rows)
    {
        XmlModel.Parse(name, "<" + name + ">" + rows + "</" + name + ">");
    }

    /// <summary>
    /// The player as the enter reply gives it (the playerVO in JSON).
    /// </summary>
    protected static void Enter(string playerVO)
    {
        using (JsonDocument document = JsonDocument.Parse(playerVO))
        {
            ModelManager.GetModel<GlobalModel>().InitUser(JsonData.ToValue(document.RootElement, null));
        }
    }

    /// <summary>
    /// The text of the label at path.
    /// </summary>
    protected static string Text(string path)
    {
        GameObject go = Player.Find(path);
        Assert.NotNull(go);
        return go.GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Runs frames until the server has logged a request starting with prefix ("dest-cmd ...");
    /// the entry.
    /// </summary>
    protected string Request(string prefix)
    {
        Assert.True(Player.RunUntil(() => mServer.Log.Exists(e => e.StartsWith(prefix))), "no request " + prefix);
        return mServer.Log.FindLast(e => e.StartsWith(prefix));
    }
}
