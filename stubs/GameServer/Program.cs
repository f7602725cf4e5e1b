// Stand-in for the game's servers: the console program that runs them on 127.0.0.1 with a data folder.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        /// <summary>GameServer [dataFolder] [--socket PORT] [--web PORT]; runs until stdin closes or Ctrl+C.</summary>
        public static void Main(string[] args)
        {
            string dataFolder = Path.Combine(AppContext.BaseDirectory, "data");
            int socketPort = 8001;
            int webPort = 8080;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--socket")
                {
                    socketPort = int.Parse(args[++i]);
                }
                else if (args[i] == "--web")
                {
                    webPort = int.Parse(args[++i]);
                }
                else
                {
                    dataFolder = Path.GetFullPath(args[i]);
                }
            }

            using (Server server = new Server(dataFolder))
            {
                server.SocketPort = socketPort;
                server.WebPort = webPort;
                server.Start();
                Console.WriteLine("data folder " + server.DataFolder);
                Console.WriteLine("socket on 127.0.0.1:" + server.SocketPort + ", web on 127.0.0.1:" + server.WebPort);

                ManualResetEvent done = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    done.Set();
                };
                Thread input = new Thread(() =>
                {
                    while (Console.In.ReadLine() != null)
                    {
                    }
                    done.Set();
                });
                input.IsBackground = true;
                input.Start();
                done.WaitOne();
            }
        }
    }
}
