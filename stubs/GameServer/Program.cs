// Stand-in for the game's servers (game, leaderboard, pay and ad-report hosts): answers every
// endpoint of the game's NetworkConfig on 127.0.0.1. Run: dotnet run --project stubs/GameServer -- <port>
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 18080;
            Server.Start(port);
            Console.WriteLine("game server stand-in listening on http://127.0.0.1:" + port + "/ (Ctrl+C to stop)");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
