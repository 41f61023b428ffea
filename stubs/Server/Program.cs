// Stand-in for the game server: the console start (port and data folder from the arguments or the environment)
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        /// <summary>
        /// Server [PORT [DATA_DIR]]. PORT defaults to GAME_SERVER_PORT, then 8080; DATA_DIR (the working
        /// state) to GAME_SERVER_DATA, then "data" beside the assembly. Runs until Ctrl+C.
        /// </summary>
        public static int Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            string dataDir = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
            using (ServerHost host = ServerHost.Start(string.IsNullOrEmpty(port) ? 8080 : int.Parse(port),
                string.IsNullOrEmpty(dataDir) ? Path.Combine(AppContext.BaseDirectory, "data") : dataDir))
            {
                Console.WriteLine("Game server stand-in on http://127.0.0.1:" + host.Port + "/ (state: " + host.DataDir + ")");
                Console.WriteLine("Client setting: UNITY_HOST_MAP=*=127.0.0.1:" + host.Port);
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
