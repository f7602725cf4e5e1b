// The example that does Unity's part: places the start object in a scene and runs the player with
// typed commands read from standard input. With --server DATA it also starts the game-server
// stand-in on 127.0.0.1 (socket 8001, web 8080) and points HTTP_PROXY at it.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        GameServer.Server server = null;
        int index = Array.IndexOf(args, "--server");
        if (index >= 0 && index + 1 < args.Length)
        {
            server = new GameServer.Server(args[index + 1]) { SocketPort = 8001, WebPort = 8080 };
            server.Start();
            Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + server.WebPort);
        }

        new GameObject("GameLauncher").AddComponent<GameLauncher>();
        Player.Run(Console.In, Console.Out);

        if (server != null)
        {
            server.Stop();
        }
    }
}
