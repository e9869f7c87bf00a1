// Stand-in for the game's server machines: starts the web API (HTTP proxy target), the status server and the game server on loopback.
using System;
using System.Threading;

namespace Servers
{
    public class RunningServers
    {
        public WebApi Web;
        public StatusService Status;
        public GameServer Game;
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            int http = 8790;
            int i = Array.IndexOf(args, "--http");
            string env = Environment.GetEnvironmentVariable("SERVERS_HTTP_PORT");
            if (i >= 0 && i + 1 < args.Length)
                http = int.Parse(args[i + 1]);
            else if (!string.IsNullOrEmpty(env))
                http = int.Parse(env);
            StartAll(http);
            Console.WriteLine("servers ready");
            Thread.Sleep(Timeout.Infinite);
        }

        public static RunningServers StartAll(int httpPort, int statusPort = 48654, int gamePort = 5055)
        {
            RunningServers s = new RunningServers { Web = new WebApi(httpPort), Status = new StatusService(statusPort), Game = new GameServer(gamePort) };
            s.Web.Start();
            s.Status.Start();
            s.Game.Start();
            return s;
        }
    }
}
