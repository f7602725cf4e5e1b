using GameServer;
using UnityEngine;

/// <summary>
/// The start and end that the screen tests share: a fresh player, models and connection, and a
/// game-server stand-in of the test's own on its data folder.
/// </summary>
public static class TestWorld
{
    /// <summary>
    /// A fresh player printing to output (the console when null), no models, no connection.
    /// </summary>
    public static void Reset(TextWriter output)
    {
        Player.Reset();
        Player.Output = output;
        SocketManager.GetInstance().Stop();
        ModelManager.Clear();
    }

    /// <summary>
    /// Starts a server on the data folder and connects the game to it.
    /// </summary>
    public static Server Serve(string data)
    {
        Server server = new Server(data);
        server.Start();
        SocketManager.GetInstance().Start("127.0.0.1", server.SocketPort);
        return server;
    }

    /// <summary>
    /// Closes the connection and the server, clears the player and the models, removes the data folder.
    /// </summary>
    public static void End(Server server, string data)
    {
        SocketManager.GetInstance().Stop();
        server.Stop();
        Player.Reset();
        Player.Output = null;
        ModelManager.Clear();
        Directory.Delete(data, true);
    }
}
