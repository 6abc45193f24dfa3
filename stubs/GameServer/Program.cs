// Stand-in for the game's servers (web API, lobby and game SmartFox servers) on 127.0.0.1.
// Usage: GameServer [--http PORT] [--sfs PORT]   (0 or absent = a free port)
// Environment: CAPSA_SERVER_VERSION (the newest client version GetVersion names, default 0.0.0),
// CAPSA_MAINTENANCE=1 (GetVersion answers that the servers are under maintenance), CAPSA_NEWS=1
// (GetVersion asks the lobby to open the news page by itself).
// Prints one line "READY http=<port> sfs=<port>" once listening; runs until stdin closes or it is
// killed. A line "announce TEXT" on stdin sends TEXT to the lobby as a server announcement; "block
// NICKNAME" blocks that player's account; "endseason" ends the league's season; "closetournament"
// closes the day's tournament.
using System;
using GameServerStandIn;

public static class Program
{
    public static void Main(string[] args)
    {
        int http = 0, sfs = 0;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--http") http = int.Parse(args[++i]);
            else if (args[i] == "--sfs") sfs = int.Parse(args[++i]);
        }
        var host = new GameServerHost();
        host.State.Version = Environment.GetEnvironmentVariable("CAPSA_SERVER_VERSION") ?? host.State.Version;
        host.State.Maintenance = Environment.GetEnvironmentVariable("CAPSA_MAINTENANCE") == "1";
        host.State.News = Environment.GetEnvironmentVariable("CAPSA_NEWS") == "1";
        var ports = host.Start(http, sfs);
        Console.WriteLine($"READY http={ports.http} sfs={ports.sfs}");
        Console.Out.Flush();
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            if (line.StartsWith("announce ")) host.Sfs.Announce(line.Substring(9));
            lock (host.State.Lock)
            {
                if (line.StartsWith("block ") && host.State.ByNick(line.Substring(6)) is Player p) p.Blocked = true;
                else if (line == "endseason") host.State.EndSeason();
                else if (line == "closetournament") host.State.TournamentClosed = true;
            }
        }
        host.Stop();
    }
}
