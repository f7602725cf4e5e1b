using GameServer;
using UnityEngine;

/// <summary>
/// The set-up of the costume, smelt, training and fate tests: a fresh player, models and connection,
/// a game-server stand-in on its own data folder, and the player of the enter reply (playerVO).
/// </summary>
public sealed class EquipmentStandIn : IDisposable
{
    public readonly string Data = Directory.CreateTempSubdirectory("equipment-").FullName;
    public readonly Server Server;
    public readonly StringWriter Output = new StringWriter();

    public EquipmentStandIn()
    {
        TestWorld.Reset(Output);
        Server = TestWorld.Serve(Data);
    }

    /// <summary>
    /// The answer to requests on (dest, cmd).
    /// </summary>
    public void Reply(int dest, int cmd, string json)
    {
        File.WriteAllText(Path.Combine(Data, dest + "-" + cmd + ".json"), json);
    }

    /// <summary>
    /// Enters as the player of playerVO.
    /// </summary>
    public void Enter(ASObject playerVO)
    {
        ModelManager.GetModel<GlobalModel>().InitUser(playerVO);
    }

    /// <summary>
    /// The first request the server got on (dest, cmd), as it logged it; waits for it.
    /// </summary>
    public string Request(int dest, int cmd)
    {
        string prefix = dest + "-" + cmd + " ";
        Player.RunUntil(() => Server.Log.Any(entry => entry.StartsWith(prefix)));
        return Server.Log.FirstOrDefault(entry => entry.StartsWith(prefix));
    }

    public static string Label(string path)
    {
        GameObject go = Player.Find(path);
        return go == null ? null : go.GetComponent<UILabel>().text;
    }

    public static string Sprite(string path)
    {
        GameObject go = Player.Find(path);
        return go == null ? null : go.GetComponent<UISprite>().spriteName;
    }

    public static bool Shown(string path)
    {
        GameObject go = Player.Find(path);
        return go != null && go.activeInHierarchy;
    }

    public void Dispose()
    {
        TestWorld.End(Server, Data);
    }
}
