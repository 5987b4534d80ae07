// Stands in for the game's leaderboard web service host: runs LeaderboardServer until the process is stopped.
using System;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        LeaderboardServer server = new LeaderboardServer(args.Length > 0 ? int.Parse(args[0]) : 8642);
        server.Start();
        Console.WriteLine("listening on http://127.0.0.1:" + server.Port);
        Thread.Sleep(Timeout.Infinite);
    }
}
